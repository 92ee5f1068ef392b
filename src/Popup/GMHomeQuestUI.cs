/*
 * Runs a quest popup with a daily tab and a smithy tab. Open activates the object, and OnEnable
 * reopens the last tab and stops dwarf and party work; Close restores both. The daily tab rebuilds
 * each GMHomeQuestSlot from the player's daily quest list, while the smithy tab only switches the
 * visible group.
 */
using UnityEngine;

namespace Popup
{
    public class GMHomeQuestUI : GMPopupBase
    {
        public Transform invenSlotPrefab;

        public GMHomeQuestSlot[] slotList;

        public GMHomeQuestSmithySlot smithySlot;

        public UISprite dailySprite;
        public GameObject dailyObj;
        public UISprite smithySprite;
        public GameObject smithyObj;

        public override void Close()
        {
            GMData.Player.party.DwarfForceStop(false);
            GMData.Player.party.SetWork(true);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Defaults to DAILY, and Clk_Close resets it to DAILY, so only a popup closed another way
        /// reopens on the smithy tab.
        /// </summary>
        QuestType lastSelected;
        void OnEnable()
        {
            switch (lastSelected)
            {
                case QuestType.DAILY:
                    Clk_Tab_Daily();
                    break;
                case QuestType.SMITHY:
                    Clk_Tab_Smithy();
                    break;
            }
            GMData.Player.party.DwarfForceStop(true);
            GMData.Player.party.SetWork(false);
        }

        public override void Open()
        {
            this.gameObject.SetActive(true);
        }
        

        public override void SetData<T>(T t)
        {
        }

        void Refresh(QuestType type)
        {
            lastSelected = type;
            switch (type)
            {
                case QuestType.DAILY:
                    dailySprite.spriteName = "UI_BTN_5";
                    smithySprite.spriteName = "UI_BTN_4";

                    dailyObj.SetActive(true);
                    smithyObj.SetActive(false);
                    RefreshDaily();
                    break;
                case QuestType.SMITHY:
                    dailySprite.spriteName = "UI_BTN_4";
                    smithySprite.spriteName = "UI_BTN_5";

                    dailyObj.SetActive(false);
                    smithyObj.SetActive(true);
                    // The smithy branch refreshes no data here; it only shows smithyObj.
                    break;
            }
        }

        public void Clk_Tab_Daily()
        {
            Refresh(QuestType.DAILY);
        }

        void RefreshDaily()
        {
            for (int i = 0; i < this.slotList.Length; ++i)
            {
                // Slot i uses quest group i + 1 and questInfo[i], so questInfo needs at least as
                // many entries as slotList.
                this.slotList[i].Init(this, invenSlotPrefab, i + 1, GMData.Player.dailyQuestInfo.questInfo[i]);
            }
        }

        public void Clk_Tab_Smithy()
        {
            Refresh(QuestType.SMITHY);
        }

        public void Clk_Close()
        {
            lastSelected = QuestType.DAILY;
            Manager.Close();
        }

        enum QuestType
        {
            DAILY,
            SMITHY,
        }
    }
}
