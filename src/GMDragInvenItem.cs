/*
 * Lets an inventory slot be dragged with NGUI. The clone made for the drag gets the original
 * slot's linked item and is lifted above its parent panel. On release, that item goes to an equip,
 * card or smithy handler chosen by the open inventory type.
 */
using UnityEngine;

public class GMDragInvenItem : UIDragDropItem
{
    GMInvenSlot originalSlot;

    protected override void OnClone(GameObject original)
    {
        base.OnClone(original);
        // Stored so that OnDragDropStart can copy its linkItem onto the clone's slot.
        originalSlot = original.GetComponentInChildren<GMInvenSlot>();
    }

    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        UIPanel[] panels = mTrans.GetComponentsInChildren<UIPanel>();
        UIPanel parentPanel = mTrans.parent.GetComponent<UIPanel>();
        GMInvenSlot slot = mTrans.GetComponentInChildren<GMInvenSlot>();
        if (originalSlot != null && slot != null)
        {
            slot.linkItem = originalSlot.linkItem;
        }
        for (int i = 0; i < panels.Length; ++i)
        {
            // Every panel under the dragged object is set one above the parent's panel depth so it
            // draws on top; the parent must carry a UIPanel, or this line throws.
            panels[i].depth = parentPanel.depth + 1;
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        // Nothing happens unless GMCharacter.IsinDragItem accepts the dragged transform.
        if (GMCharacter.IsinDragItem(mTrans))
        {
            GMInvenSlot result = mTrans.GetComponentInChildren<GMInvenSlot>();
            if (result != null && result.linkItem != null)
            {
                switch (GMSceneManager.SceneMgr.UiScene.GetInventoryUI.INVEN_TYPE)
                {
                    case GMInventory.INVENTORY_TYPE.EQUIP:
                    case GMInventory.INVENTORY_TYPE.EQUIP_SKILL:
                        GMInventory.DragItemEquipment(result.linkItem);
                        break;
                    case GMInventory.INVENTORY_TYPE.SKILL:
                        GMInventory.DragCardEquipment(result.linkItem);
                        break;
                    case GMInventory.INVENTORY_TYPE.SMITHY_MATERIAL:
                        GMInventory.DragMaterialSmithySlot(surface, result.linkItem);
                        break;
                    default: // 장착 관련 인벤 아이템 아님.
                        // Inventory types other than equip and skill go to the same smithy handler
                        // as SMITHY_MATERIAL.
                        GMInventory.DragMaterialSmithySlot(surface, result.linkItem);
                        break;
                }
            }
        }
    }
}
