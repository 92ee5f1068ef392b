/*
 * Crafting success popup. SetData builds one inventory slot showing the crafted item and count,
 * plus a localized message, and Clk_OK closes the popup, grants experience and moves the tutorial
 * on at its crafting step. If the data is not GMMakeSuccessPopupData, nothing is filled.
 */
using MyUtil;
using UnityEngine;
using GMData;

namespace Popup
{
    /// <summary>
    /// 제작 성공시 나오는 Ok 팝업
    /// </summary>
    public class GMMakeSuccessPopup : GMOKPopup
    {
        public UIPanel subPanel;
        public Transform slotTRS;
        public Transform slotPrefab;
        private GMInvenSlot slot;
        public UILabel textLabel;

        GMMakeSuccessPopupData data;

        public override void SetData<T>(T t)
        {
            data = t as GMMakeSuccessPopupData;

            if (data != null)
            {
                // The slot is created once and reused on later openings.
                if (slot == null)
                    slot = UnityResources.Instantiate<GMInvenSlot>(slotPrefab, slotTRS);
                // Uses a sorting order one above subPanel's, so the slot draws over that panel.
                slot.Init(subPanel.depth, subPanel.sortingOrder + 1);
                slot.SetMakeSuccessSlot(data.itemDB, data.cnt);
                textLabel.text = data.GetTextMsg;
            }
        }

        public void Clk_OK()
        {
            Manager.Close();
            // 경험치 추가
            if (data != null)
            {
                // At least 1 experience is granted, so an exp of 0 gives 1.
                GMData.Player.Playdata.AddExp(Mathf.Max(1, data.exp));
            }


            // Moves the tutorial on only while it is playing at save step 10.
            if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 10)
            {
                GMTutorialManager.OnPlaySceneTutorial();
            }
        }
    }

    public class GMMakeSuccessPopupData
    {
        // 제작결과로 나올 ItemData
        public ItemData itemDB;
        // 제작 개수
        public int cnt;
        /// <summary>
        /// 경험치추가
        /// </summary>
        public int exp;

        public string GetTextMsg
        {
            get
            {
                // Produces "[item name] message", with the name looked up in the item localization
                // table.
                return string.Format("[{0}] {1}", GMLocal.Localize.TextItem(itemDB.itemLocalID),
                    GMLocal.Localize.Text("UI_MAKE_SUCCESS_DESC"));
            }
        }
    }
}
