/*
 * Equipment recipe detail built on GMRecipeSubPopup. It shows each main stat as a range from the
 * lowest to the highest result item, and a third row counting the highest item's optional states.
 * Open repositions the option grid one frame later.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Popup
{

    public class GMRecipeItemPopup : GMRecipeSubPopup
    {
        /// <summary>
        /// 능력치 옵션들 부모
        /// </summary>
        public UIGrid optionGrid;
        /// <summary>
        /// 능력치 옵션 3개
        /// </summary>
        [SerializeField]
        GMRecipeItemPopupOptionData[] optionArr = new GMRecipeItemPopupOptionData[3];

        /// <summary>
        /// Both values are cut to whole numbers before comparing. For example, 5.7 and 9.2 show
        /// "5~9", while equal values show the high value with one decimal, such as "5.0".
        /// </summary>
        private void SetOption(GMData.ItemStateData lowStats, GMData.ItemStateData highStats ,GMRecipeItemPopupOptionData ui)
        {
            ui.group.SetActive(true);
            int low = (int)lowStats.Value;
            int high = (int)highStats.Value;
            ui.optionLabel.SetID(MyUtil.GMConst.GMConstData.GetOptionLocalID(lowStats.Type), LocalChange.LocalTarget.UI);
            if( high - low >= 0.1f )
            {
                ui.valueLabel.text = low + "~" + high;
            }
            else
            {
                ui.valueLabel.text = high.ToString("F1");
            }
        }

        public override void Open()
        {
            base.Open();
            StartCoroutine(SortOption());
        }

        /// <summary>
        /// Manager calls SetData right after Open, so waiting one frame lets the rows that SetData
        /// activates be in place before Reposition runs.
        /// </summary>
        IEnumerator SortOption()
        {
            yield return null;
            optionGrid.Reposition();
        }

        public override void SetData<T>(T t)
        {
            // The base fills `data`. A null result closes the popup.
            base.SetData(t);
            if (data == null)
            {
                Clk_Close();
                return;
            }

            GMData.ItemData itemLow = data.itemDBData;
            // The first result's item is the low end of each range and the last result's item is
            // the high end.
            GMData.ItemData itemHigh = GMDBData.instance._itemLoader.FindItem(data.recipeData.result[data.recipeData.result.Count - 1].ID);     //레시피 데이터의 가장 높은 등급

            for( int i = 0; i < optionArr.Length; ++i )
            {
                optionArr[i].group.SetActive(false);
            }
            // Rows pair stats by position, so the high item needs at least as many main stats as
            // the low item.
            for( int i = 0; i < itemLow.MainState.Count; ++i )
            {
                SetOption(itemLow.MainState[i], itemHigh.MainState[i], optionArr[i]);
            }
            // The third row is always shown as "0~" plus the high item's option count, overwriting
            // anything a third main stat wrote.
            optionArr[2].group.SetActive(true); //세번째는 thridOption
            optionArr[2].valueLabel.text = "0~" + itemHigh.OptionState.Count;
        }

        /// <summary>
        /// Auto-fills with 1, then closes this popup through Clk_Close and makes one more
        /// Manager.Close call.
        /// </summary>
        public override void Clk_MakeGO()
        {
            AutoFill(1);
            Clk_Close();
            Manager.Close();
        }
    }
}
