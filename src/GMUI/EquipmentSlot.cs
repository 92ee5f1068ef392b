/*
 * Serializable equipment slot that finds its plus, empty and item-icon children by name under
 * itemSlotTRS, then toggles them to show either an item or an empty slot. Init runs lazily on the
 * first EmptySlot call, so callers need not call it first.
 */
using System;

namespace GMUI
{

	[Serializable]
	public class EquipmentSlot
	{
		public UnityEngine.Transform itemSlotTRS;
		public GMData.ITEM_PART parts;

		UnityEngine.GameObject plusIcon;
		UnityEngine.GameObject emptyIcon;
		UISprite itemIcon;

        bool init;

		public void Init()
		{
			init =true;

			// A child whose name contains "+" becomes the plus icon and one containing "empty"
			// becomes the empty icon; any other child is taken as the item icon. When several
			// children match the same rule, the last one wins.
			for (int i = 0; i < itemSlotTRS.childCount; i++)
			{
				if (itemSlotTRS.GetChild(i).name.Contains("+"))
					plusIcon = itemSlotTRS.GetChild(i).gameObject;
				else if (itemSlotTRS.GetChild(i).name.Contains("empty"))
					emptyIcon = itemSlotTRS.GetChild(i).gameObject;
				else
					itemIcon = itemSlotTRS.GetChild(i).GetComponent<UISprite>();
			}
		}

		public void EmptySlot(bool isEmpty)
		{
            if (init == false)
                Init();

			plusIcon.SetActive(isEmpty);
			emptyIcon.SetActive(isEmpty);
			itemIcon.cachedGameObject.SetActive(!isEmpty);
		}

		public void SetItem(GMData.Item item)
		{
			if (item == null)
				EmptySlot(true);
			else
			{
				EmptySlot(false);
				itemIcon.spriteName = item.ImageName;
			}
		}
	}
}
