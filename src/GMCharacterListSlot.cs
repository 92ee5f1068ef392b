/*
 * Drives one row of the party character list. Init binds the row to a character and to the list's
 * scroll view, then Refresh picks the buy layout or the use layout from the character's tier and
 * updates the hospital/exhausted badge. The click handlers forward to the layout's data object,
 * and upgrade and level-up also advance a running tutorial at specific saved IDs.
 */
using UnityEngine;

public class GMCharacterListSlot : MonoBehaviour {

    public UIPanel _facePanel;
    public GMUI.PARTY.PartyListSLotData_USE useSlotData;
    public GMUI.PARTY.PartyListSLotData_BUY buySlotData;
    public UIDragScrollView dragScrollView;


    public GMData.Character _character;


    public GMUI.PARTY.PartyListNotWork _notWorkData;

    public void Init(UIScrollView scrollView, GMData.Character character) {
        _character = character;
        dragScrollView.scrollView = scrollView;
        Refresh();
    }
    public void Refresh() {
        if (_character == null)
            return;

        // A negative TIER shows only the buy group, and tier 0 or above shows only the use group,
        // so exactly one group is active after each Refresh.
        if (_character.TIER < 0) {
            useSlotData.groupObject.SetActive(false);
            buySlotData.groupObject.SetActive(true);
            buySlotData.Refresh(_character);
        }
        else {
            useSlotData.groupObject.SetActive(true);
            buySlotData.groupObject.SetActive(false);
            useSlotData.Refresh(_character);
        }
        _notWorkData.Init(_character);
    }
    public void Clk_Upgrade() {
        useSlotData.Evolve(_character);
        // The scene tutorial advances only while it is open and its saved ID is 13. Level-up below
        // checks ID 12 instead.
        if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 13 && GMData.Player.isTutorialOpen) {
            GMTutorialManager.OnPlaySceneTutorial();
        }
    }
    public void Clk_Levelup() {
        useSlotData.LevelUP(_character);
        if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID == 12 && GMData.Player.isTutorialOpen) {
            GMTutorialManager.OnPlaySceneTutorial();
        }
    }
    public void Clk_Buy() {
        buySlotData.Buy(_character);
    }
    public void Clk_Info() {
        Popup.Manager.Open(Popup.POPUP_TYPE.Party_Info, _character);
    }
}
