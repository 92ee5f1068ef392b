/*
 * Runs the character panel beside the inventory. Its tabs switch between a status/equipment view
 * and a skill view. Clicks on equipment part slots either open the equipped item's popup or toggle
 * a search marker that filters the shared GMInventory by part. Tab and slot actions end in
 * inventoryUI.SetInventory, so this class decides what the inventory lists. clickPartTRS carries
 * the last empty slot clicked between calls.
 */
using UnityEngine;
using Popup;

public class GMCharacter : MonoBehaviour
{
	public GameObject StatusGroup;
	public GameObject SkillGroup;
	
	public UISprite tabEquipSprite;
	public UISprite tabSkillSprite;

	public GMInventoryCharacterInfo inventoryCharacter;
	public Transform searchLabelTRS;
	public GMInventory inventoryUI;
	/// <summary>
	/// Last empty part slot clicked. The next click is compared with it to toggle the marker, and
	/// ChangeCharacter reapplies its filter.
	/// </summary>
	private Transform clickPartTRS = null;

	public UISprite dragAreaSprite;

	public TUTORIAL_MOVE_SLOT tutorialSlot_skillSlot;

	public void Open()
	{
		gameObject.SetActive(true);
		// The character info is initialised before the equip tab is selected, unless the tutorial
		// guard in Clk_Tab_Equip returns first.
		inventoryCharacter.Init();
		Clk_Tab_Equip();
	}
	
	public void Close()
	{
		gameObject.SetActive(false);
	}

	public void Clk_Tab_Equip()
	{
		// While the tutorial is playing and the save step is below 5, the click is ignored and no
		// state changes.
		if (GMTutorialManager.IsTutorialPlay && GMTutorialManager.TutoriaSaveID < 5 && GMData.Player.isTutorialOpen)
			return;

		// Clearing the remembered slot first makes Clk_ItemPartSlot(null) hide the marker and
		// turns its ChangePart call into a no-op, so the tab opens unfiltered.
		clickPartTRS = null;
		Clk_ItemPartSlot(null);

		SetTabMenu(tabEquipSprite, tabSkillSprite);
		
		StatusGroup.SetActive(true);
		SkillGroup.SetActive(false);
		inventoryUI.SetInventory(GMInventory.INVENTORY_TYPE.EQUIP_SKILL, GMData.ITEM_PART.NONE);
	}
	
	public void Clk_Tab_Skill()
	{
		// This is checked before SetInventory changes INVEN_TYPE, so the tutorial advances only
		// when arriving from another list, not on repeat clicks.
		if(GMTutorialManager.TutoriaSaveID == 3 && inventoryUI.INVEN_TYPE != GMInventory.INVENTORY_TYPE.SKILL && GMData.Player.isTutorialOpen)
		{
			GMTutorialManager.OnPlaySceneTutorial (); 
		}


		SetTabMenu(tabSkillSprite, tabEquipSprite);

		StatusGroup.SetActive(false);
		SkillGroup.SetActive(true);
		inventoryUI.SetInventory(GMInventory.INVENTORY_TYPE.SKILL, GMData.ITEM_PART.NONE);
	}
	
	public void Clk_FindCharacter()
	{
		Manager.Open(POPUP_TYPE.FIND_CHARACTER);
	}

	public void Clk_ItemPartSlot(Transform trs)
	{
		if(trs == null || GMInventoryCharacterInfo.SelectedCharacter == null)
		{
			searchLabelTRS.gameObject.SetActive(false);
		}
		else
		{
			// A filled slot opens the item popup and leaves the marker and clickPartTRS unchanged.
			// An empty slot moves the marker onto itself.
			GMData.Item item = spriteNameToEquipItemSlot(trs.gameObject.name, GMInventoryCharacterInfo.SelectedCharacter);
			if(item != null)
			{
				Popup.Manager.Open<GMData.Item>(POPUP_TYPE.INVEN_ITEM_INFO, item);
			}
			else
			{
				searchLabelTRS.position = trs.position;
				// Example: clicking an empty Helm slot shows the marker and lists only Helm
				// equipment. Clicking it again hides the marker, and ChangePart falls back to
				// EQUIP_SKILL.
				if(clickPartTRS == trs)
					searchLabelTRS.gameObject.SetActive(!searchLabelTRS.gameObject.activeSelf);
				else
					searchLabelTRS.gameObject.SetActive(true);
				
				clickPartTRS = trs;
			}
		}

		ChangePart(clickPartTRS);
	}

	public void ChangeCharacter()
	{
		// Reapplied on a character change because the EQUIP filter checks the selected character's
		// job and the SKILL filter checks its ID.
		if(StatusGroup.activeSelf)
		{
			ChangePart(clickPartTRS);
		}
		else if(SkillGroup.activeSelf)
		{
			ChangeCard(clickPartTRS);
		}
	}

	public void ChangeCard(Transform trs)
	{
		// trs is ignored. The card list is rebuilt for the current character and the card slot is
		// emptied.
		inventoryUI.SetInventory(GMInventory.INVENTORY_TYPE.SKILL, GMData.ITEM_PART.NONE);	
		inventoryCharacter.skill.EmptyCardSlot();
	}
	
	private GMData.ITEM_PART spriteNameToType(string spriteName)
	{
		// Substring tests run in a fixed order and the first match wins. Ring1 and Ring2 both give
		// Accessory, and any other name gives NONE.
		if (spriteName.Contains("Weapon"))
			return GMData.ITEM_PART.Weapon;
		else if (spriteName.Contains("Armor"))
			return GMData.ITEM_PART.Armor;
		else if (spriteName.Contains("Helm"))
			return GMData.ITEM_PART.Helm;
		else if (spriteName.Contains("Boots"))
			return GMData.ITEM_PART.Boots;
		else if (spriteName.Contains("Ring1") || spriteName.Contains("Ring2"))
			return GMData.ITEM_PART.Accessory;
		
		return GMData.ITEM_PART.NONE;
	}

	private GMData.Item spriteNameToEquipItemSlot(string spriteName, GMData.Character character)
	{
		// Uses the same tests as spriteNameToType, but each ring maps to its own accessory. Null
		// means an empty slot or an unmatched name.
		if (spriteName.Contains("Weapon"))
			return character.Weapon;
		else if (spriteName.Contains("Armor"))
			return character.Armor;
		else if (spriteName.Contains("Helm"))
			return character.Helm;
		else if (spriteName.Contains("Boots"))
			return character.Boots;
		else if (spriteName.Contains("Ring1"))
			return character.Accessory1;
		else if (spriteName.Contains("Ring2"))
			return character.Accessory2;
		
		return null;
	}

	public void ChangePart(Transform trs)
	{
		// A null slot leaves the inventory mode as it is.
		if(trs != null)
		{
			if(searchLabelTRS.gameObject.activeSelf)
			{
				GMData.ITEM_PART part = spriteNameToType(trs.gameObject.name);
				inventoryUI.SetInventory(GMInventory.INVENTORY_TYPE.EQUIP, part);
			}
			else
			{
				inventoryUI.SetInventory(GMInventory.INVENTORY_TYPE.EQUIP_SKILL, GMData.ITEM_PART.NONE);
			}
		}
	}
	
	private void SetTabMenu(UISprite open, UISprite close)
	{
		open.spriteName = "UI_BTN_9";
		close.spriteName = "UI_BTN_3";
	}

	public static bool IsinDragItem(Transform dragItem)
	{	
		// Viewport y runs from 0 at the bottom to 1 at the top, so this is true when the dragged
		// item sits in the upper half of the UI camera's view.
		return GMSceneManager.SceneMgr.UiScene._cam.WorldToViewportPoint(dragItem.position).y >= 0.5f;
	}
}
