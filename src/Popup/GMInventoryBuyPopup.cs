/*
 * Yes/no popup for buying an inventory page. It keeps the base text setup, then replaces the text
 * with the price for the page number in the data.
 */
using MyUtil;

namespace Popup
{
    public class GMInventoryBuyPopup : GMYesNoTextPopup
    {
        public override void SetData<T>(T t)
        {
            base.SetData(t);
            var data = t as InventoryBuyYesOrNoTextData;
            text.text = GetInventoryPageMoney(data.pageCnt).ToString("n0");
        }

        /// <summary>
        /// Page 2 costs 200 and each later page adds 200, up to 1600 for page 9; any other number,
        /// including 1 or 10 and above, costs 2000.
        /// </summary>
        public static int GetInventoryPageMoney(int cnt)
        {
            switch (cnt)
            {
                case 2: return 200;
                case 3: return 400;
                case 4: return 600;
                case 5: return 800;
                case 6: return 1000;
                case 7: return 1200;
                case 8: return 1400;
                case 9: return 1600;
                default: return 2000;
            }
        }
    }

    public class InventoryBuyYesOrNoTextData : YesOrNoData
    {
        public int pageCnt;
    }
}
