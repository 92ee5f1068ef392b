/*
 * Drags a character from the list: on start it names the touched object after the character ID,
 * and on release it parses this object's name back as an index for PartyInfo.SetSelectCharacter.
 */
using UnityEngine;

public class GMDragObject : UIDragDropItem
{
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();

        GMCharacterListSlot slot = mParent.parent.GetComponent<GMCharacterListSlot>();
        if (slot != null)
        {
            mTouch.current.gameObject.name = slot._character.ID.ToString();
            UIPanel panel = mTrans.GetComponentInChildren<UIPanel>();
            UIPanel point = mTrans.parent.GetComponent<UIPanel>();
            panel.depth = point.depth + 1;

        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        int idx = 0;
        // A name that is not a number leaves idx at 0.
        int.TryParse(this.gameObject.name, out idx);
        base.OnDragDropRelease(surface);

        GMSceneManager.SceneMgr.UiScene.GetPartyUI.PartyInfo.SetSelectCharacter(mTrans.position, idx);
    }
}
