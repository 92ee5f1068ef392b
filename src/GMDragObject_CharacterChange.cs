/*
 * Drags a party member out of a selection slot and sets the touched object's name and animator
 * values to that member. On release, the parsed name and the drop position go to
 * PartyInfo.SetSelectCharacter.
 */
using UnityEngine;

public class GMDragObject_CharacterChange : UIDragDropItem
{
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        GMCharacterSelectSlot slot = mParent.parent.GetComponent<GMCharacterSelectSlot>();
        // INDEX is one-based, so slot INDEX 1 reads party entry 0.
        if (slot != null && GMData.Player.party.GetPartyList[slot.PartySelectSlotData.INDEX - 1] != null)
        {
            mTouch.current.gameObject.name = GMData.Player.party.GetPartyList[slot.PartySelectSlotData.INDEX - 1].ID.ToString();
            Animator anim = mTouch.current.gameObject.GetComponent<Animator>();
            anim.SetInteger("ID", GMData.Player.party.GetPartyList[slot.PartySelectSlotData.INDEX - 1].ID);
            anim.SetInteger("Tier", GMData.Player.party.GetPartyList[slot.PartySelectSlotData.INDEX - 1].TIER+1);
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        int idx = 0;
        int.TryParse(this.gameObject.name, out idx);

        // Unlike GMDragObject, the position is passed before the base release runs.
        GMSceneManager.SceneMgr.UiScene.GetPartyUI.PartyInfo.SetSelectCharacter(mTrans.position, idx);
        base.OnDragDropRelease(surface);

    }
}
