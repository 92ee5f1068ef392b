/*
 * Builds the party screen. GMParty is the UI panel: it forwards Init, RefreshUI and the four job
 * tab clicks to PartyInfo, and on Exit it calls the map's dwarf refresh. PartyInfo totals the
 * power and attack of the current party, refreshes the party slots and the character list, and
 * places a dropped character into the slot under it. PartyAllList fills a pooled grid of list rows
 * with the characters of the selected job.
 */
using System.Collections.Generic;
using UnityEngine;

public class GMParty : GMUIBase {
    public TUTORIAL_MOVE_SLOT tutorialSlot_10001;
    public UIScrollBar partyScrollBar;

    public GMUI.PARTY.PartyInfo PartyInfo = new GMUI.PARTY.PartyInfo();

    void OnEnable() {
        // Resets the list scroll to the start each time the panel is shown.
        partyScrollBar.value = 0;
    }

    public override void Init() {
        PartyInfo.Init();
    }
    public override void RefreshUI() {
        PartyInfo.Refresh();
    }
    public override bool IsNewIcon() {
        return false;
    }
    public override void Exit() {
        GMMapMaker.Instance.DwarfRefresh();
    }

    public void Clk_MenuDwarfList_Worker(UISprite sprite) {
        PartyInfo.Select_Worker(sprite);
    }
    public void Clk_MenuDwarfList_Warrior(UISprite sprite) {
        PartyInfo.Select_Warrior(sprite);
    }
    public void Clk_MenuDwarfList_Chef(UISprite sprite) {
        PartyInfo.Select_Chef(sprite);
    }
    public void Clk_MenuDwarfList_Theif(UISprite sprite) {
        PartyInfo.Select_Thief(sprite);
    }
}

namespace GMUI.PARTY {
    [System.Serializable]
    public class PartyInfo {
        public UILabel _powerLabel;
        public UILabel _attackLabel;

        public GMCharacterSelectSlot[] _selectSlot;

        public GMParty_MessageLabel _buttonMessage;

        public PartyAllList partyAllList = new PartyAllList();


        public void Init() {

            // The labels are zeroed first. The Refresh call at the end writes the real totals.
            _powerLabel.text = "0";
            _attackLabel.text = "0";
            partyAllList.Init();
            Refresh();
        }
        public void Refresh() {
            partyAllList.Refresh();
            for (int i = 0; i < _selectSlot.Length; i++) {
                _selectSlot[i].PartySelectSlotData.Refresh();
            }
            float powersum = 0;
            float attacksum = 0;
            // Empty party positions are null and are skipped. The totals use maxStats, so a hurt
            // dwarf still counts at full strength. For example, powers 1200 and 800 show as
            // "2,000" with the n0 format.
            for (int i = 0; i < GMData.Player.party.GetPartyList.Length; i++) {
                if (GMData.Player.party.GetPartyList[i] != null) {
                    powersum += GMData.Player.party.GetPartyList[i].maxStats.Power;
                    attacksum += GMData.Player.party.GetPartyList[i].maxStats.Attack;
                }
            }
            _powerLabel.text = string.Format("{0:n0}", powersum);
            _attackLabel.text = string.Format("{0:n0}", attacksum);
        }

        /// <summary>
        /// Only the first slot whose hit box contains the drop position receives the character.
        /// </summary>
        public void SetSelectCharacter(Vector3 pos, int ID) {
            for (int i = 0; i < _selectSlot.Length; i++) {
                if (_selectSlot[i].IsinDragItem(pos)) {
                    // A character not yet in the party plays the add sound. Otherwise, if the
                    // target slot is occupied, the removal sound for the dwarf currently in that
                    // slot is played.
                    if (!GMData.Player.party.Contains(ID)) {
                        Sound.Manager.AddPartyEffectSound(ID);
                    }
                    else {
                        if (GMData.Player.party.GetPartyList[_selectSlot[i].PartySelectSlotData.INDEX - 1] != null)
                            Sound.Manager.SubPartyEffectSound(GMData.Player.party.GetPartyList[_selectSlot[i].PartySelectSlotData.INDEX - 1].ID);
                    }
                    // INDEX is 1-based, so the party array position is INDEX - 1.
                    GMData.Player.party.Add(ID, _selectSlot[i].PartySelectSlotData.INDEX - 1);
                    GMTutorialUI.DwarfPartyChecked(ID, _selectSlot[i].PartySelectSlotData.INDEX - 1);
                    break;
                }
            }
            // Refresh runs even when the drop hit no slot, so the screen is always redrawn.
            Refresh();

        }

        public void Select_Worker(UISprite sprite) {
            partyAllList.SelectMenu(PartyAllList.MENU_TYPE.Worker, sprite);
        }
        public void Select_Warrior(UISprite sprite) {
            partyAllList.SelectMenu(PartyAllList.MENU_TYPE.Warrior, sprite);
        }
        public void Select_Chef(UISprite sprite) {
            partyAllList.SelectMenu(PartyAllList.MENU_TYPE.Chef, sprite);
        }
        public void Select_Thief(UISprite sprite) {
            partyAllList.SelectMenu(PartyAllList.MENU_TYPE.Thief, sprite);
        }
    }

    [System.Serializable]
    public class PartyAllList {
        public enum MENU_TYPE {
            Worker,
            Warrior,
            Chef,
            Thief
        }

        /// <summary>
        /// Tabs are matched by reference to the clicked sprite. Init assumes entry 0 is the Worker
        /// tab.
        /// </summary>
        public UISprite[] menuSprite;
        public List<GMCharacterListSlot> slotList;

        public Transform _slotPrefab;
        public UIGrid listGrid;
        public UIScrollView scrollView;
        public void Init() {
            SelectMenu(MENU_TYPE.Worker, menuSprite[0]);
        }

        public void SelectMenu(MENU_TYPE type, UISprite targetSprite) {
            for (int i = 0; i < menuSprite.Length; i++) {
                // Only the clicked tab gets the selected sprite, and every other tab is reset.
                menuSprite[i].spriteName = menuSprite[i] == targetSprite ? "UI_BTN_6" : "UI_BTN_3";
            }
            switch (type) {
                case MENU_TYPE.Worker:
                    MenuSelect(GMData.Player.WorkerList);
                    break;
                case MENU_TYPE.Warrior:
                    MenuSelect(GMData.Player.WarriorList);
                    break;
                case MENU_TYPE.Chef:
                    MenuSelect(GMData.Player.ChefList);
                    break;
                case MENU_TYPE.Thief:
                    MenuSelect(GMData.Player.ThiefList);
                    break;
            }
        }
        /// <summary>
        /// Slots are only created, never destroyed. Extra slots from a longer earlier list are
        /// hidden.
        /// </summary>
        void MenuSelect(List<GMData.Character> charList) {
            // For example, switching from 7 workers to 4 warriors hides rows 4 to 6 and rebinds
            // rows 0 to 3. Switching back to 7 reuses the same rows without instantiating new
            // ones.
            for (int i = charList.Count; i < slotList.Count; i++) {
                slotList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < charList.Count; i++) {
                if (i >= slotList.Count) {
                    GMCharacterListSlot newSlot = MyUtil.UnityResources.Instantiate<GMCharacterListSlot>(_slotPrefab, listGrid.transform);
                    // The grid is repositioned after each instantiation so the new row is laid
                    // out.
                    listGrid.Reposition();
                    slotList.Add(newSlot);
                }
                slotList[i].gameObject.SetActive(true);
                slotList[i].Init(scrollView, charList[i]);
            }
        }

        public void Refresh() {
            for (int i = 0; i < slotList.Count; i++) {
                // Every pooled row is refreshed, including hidden rows still bound to an earlier
                // list.
                if (slotList[i] != null) {
                    slotList[i].Refresh();
                }
            }
        }
    }



}
