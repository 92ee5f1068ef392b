/*
 * Sale popup for stackable material items. SaleCountUI holds the chosen sale count and shows it as
 * hundreds, tens and ones digits, along with the unit price and the total. The popup's buttons
 * step that count up, capped at the stack size, or down, never below 1, and then refresh the
 * labels. Clk_Sale sells at most the stack size, closes the popup when the stack is used up, and
 * otherwise rebuilds it, which resets the count to 1.
 */
using MyUtil;
using System;
using UnityEngine;

namespace Popup
{
    [Serializable]
    public class SaleCountUI
    {
        // 판매개수지정
        public UILabel oneSalePrice;
        public UILabel allSalePrice;
        public UILabel saleCntLabel_1;
        public UILabel saleCntLabel_10;
        public UILabel saleCntLabel_100;

        [HideInInspector]
        public int saleCnt;


        public void Init(int onePrice)
        {
            saleCnt = 0;
            oneSalePrice.text = onePrice.ToString("n0");
        }

        public void RefreshSaleCntUI(int onePrice)
        {
            // Splits saleCnt into digits: 345 gives 3 for the hundreds label, 4 for the tens and 5
            // for the ones. Counts above 999 put the whole quotient in the hundreds label, so 1234
            // gives 12.
            int onesaleCnt = saleCnt / 100;
            int tensaleCnt = (saleCnt % 100) / 10;
            int hunsalesCnt = (saleCnt % 100) % 10;

            saleCntLabel_100.text = onesaleCnt.ToString();
            saleCntLabel_10.text = tensaleCnt.ToString();
            saleCntLabel_1.text = hunsalesCnt.ToString();

            oneSalePrice.text = onePrice.ToString("n0");
            // The total is unit price times count; for example 250 × 12 shows as 3,000 with the
            // "n0" grouping.
            allSalePrice.text = (onePrice * saleCnt).ToString("n0");
        }

        public void SubSaleCnt(int val)
        {
            // Never goes below 1: 5 minus 10 gives 1.
            saleCnt = Mathf.Max(saleCnt - val, 1);
        }

        public void AddSaleCnt(int val, int max)
        {
            // Capped at max, the stack size: 95 plus 10 with max 100 gives 100.
            saleCnt = Mathf.Min(saleCnt + val, max);
        }
    }

    public class GMInvenMaterialPopup : GMItemInfoPopupBase
    {
        // 재료아이템 판매
        // 아이템설명
        // 현재보유수
        public LocalChange descLabel;
        public UILabel itemCnt;
        public SaleCountUI saleCountUI = new SaleCountUI();

        protected override void SetPopup()
        {
            descLabel.SetID(itemDB.itemLocaldesc, LocalChange.LocalTarget.ITEM);
            saleCountUI.Init(itemDB.price);

            // Init sets the count to zero and this step raises it to 1, or to 0 for an empty stack
            // because of the cap in AddSaleCnt.
            Clk_Up1();
        }

        private void RefreshSaleCntUI()
        {
            saleCountUI.RefreshSaleCntUI(itemDB.price);
            itemCnt.text = item.COUNT.ToString("n0");
        }

        public void Clk_Up100()
        {
            saleCountUI.AddSaleCnt(100, item.COUNT);
            RefreshSaleCntUI();
        }

        public void Clk_Up10()
        {
            saleCountUI.AddSaleCnt(10, item.COUNT);
            RefreshSaleCntUI();
        }

        public void Clk_Up1()
        {
            saleCountUI.AddSaleCnt(1, item.COUNT);
            RefreshSaleCntUI();
        }

        public void Clk_Down100()
        {
            saleCountUI.SubSaleCnt(100);
            RefreshSaleCntUI();
        }

        public void Clk_Down10()
        {
            saleCountUI.SubSaleCnt(10);
            RefreshSaleCntUI();
        }

        public void Clk_Down1()
        {
            saleCountUI.SubSaleCnt(1);
            RefreshSaleCntUI();
        }

        public void Clk_Sale()
        {
            // Clamped to the current stack so that no more is sold than is held.
            int c = Mathf.Min(saleCountUI.saleCnt, item.COUNT);
            // full means the whole stack is being sold: 10 of 10 closes the popup, while 3 of 10
            // rebuilds it with 7 left.
            bool full = c >= item.COUNT;
            if (c > 0)
            {
                // 판매
                GMData.Player.COIN.Take(itemDB.price * c);
                GMData.Player.Inven.DeleteItem(item, c);
                if (full)
                {
                    Clk_Close();
                }
                else
                {
                    // SetPopup resets the count to 1 and shows the new stack size.
                    SetPopup();
                }
            }
        }
    }
}
