/*
 * Quantity picker for an item. SetData takes the upper limit from the item's COUNT and resets the
 * value to 1, the arrow buttons step the value and wrap around, and Clk_OK closes through Manager
 * and hands the number to the data's callback. The value is stored only in countLabel's text and
 * is parsed on every read.
 */
using GMData;
using MyUtil;
using System;
using UnityEngine;


namespace Popup
{
    /// <summary>
    /// GMCountPopup.
    /// UI 컨트롤 제외한 부분은 클래스화
    /// </summary>
    public class GMCountPopup : GMPopupBase
    {
        public UILabel countLabel;
        private GMCountPopupData data;
        /// <summary>
        /// The getter writes "1" into an empty label before parsing it; int.Parse throws on text
        /// that is not a number. The setter turns negatives into 1 and anything above max into max.
        /// </summary>
        int count
        {
            get
            {
                if (string.IsNullOrEmpty(countLabel.text)) countLabel.text = "1";
                return int.Parse(countLabel.text);
            }

            set
            {
                int t = value;
                if (t < 0) t = 1;
                else if (t > max) t = max;
                countLabel.text = t.ToString();
            }
        }

        int max = 0;

        public override void Close()
        {
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public override void SetData<T>(T t)
        {
            data = t as GMCountPopupData;
            // With no item, max keeps its earlier value, which is 0 at first.
            if(data.item != null)
                max = data.item.COUNT;
            count = 1;
        }

        public void SubMit()
        {
            if (string.IsNullOrEmpty(countLabel.text))
                count = 1;
            else
            {
                int t = int.Parse(countLabel.text);
                if (t > max)
                    t = max;
                else if (max < 0)
                    t = 1;
                count = t;
            }
        }

        public void Clk_Left()
        {
            // Wraps around: with max 5, Left at 1 gives 5 and Right at 5 gives 1.
            count = count - 1 <= 0? max : count - 1;
        }

        public void Clk_Right()
        {
            count = count + 1 > max ? 1 : count + 1;
        }

        public void Clk_OK()
        {
            // nextFunc receives the count read after Manager.Close has run.
            Manager.Close();
            if (data.nextFunc != null)
                data.nextFunc(count);
        }
    }

    public class GMCountPopupData
    {
        public GMData.Item item;
        public Action<int> nextFunc;
        public int slotIdx;
    }
}
