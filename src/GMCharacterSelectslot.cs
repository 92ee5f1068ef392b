/*
 * Represents one party slot that a dragged character can be dropped on. It refreshes its slot data
 * each time it is enabled. PartyInfo.SetSelectCharacter calls IsinDragItem to find which slot
 * contains the drop position.
 */
using UnityEngine;

public class GMCharacterSelectSlot : MonoBehaviour {

    Transform _thisTRS;
    public GMUI.PARTY.PartySelectSlotData PartySelectSlotData = new GMUI.PARTY.PartySelectSlotData();

    void Awake() {
        _thisTRS = transform;
    }
    void OnEnable() {
        PartySelectSlotData.Init();
    }
    public bool IsinDragItem(Vector3 lPos) {
        // The hit box reaches 0.15 world units each way in x and y from the slot's position, edges
        // included. The z value is ignored.
        if (lPos.x <= _thisTRS.position.x + 0.15f) {
            if (lPos.x >= _thisTRS.position.x - 0.15f) {
                if (lPos.y <= _thisTRS.position.y + 0.15f) {
                    if (lPos.y >= _thisTRS.position.y - 0.15f) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void Clk_Character() {

    }
}
