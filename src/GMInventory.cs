/*
 * Shows the player's items in a fixed grid of slots, one page at a time. SetInventory stores a
 * list mode and part. SortItemList filters the matching inventory array into sortItem, and SetPage
 * picks which window of sortItem SlotRefresh copies into the slots. The static drag helpers change
 * equipment, cards or smithy slots, then call RefreshInventory. RefreshInventory works on the
 * scene's inventory UI instance, not on whichever object called it.
 */
using UnityEngine;
using System.Collections.Generic;
using Popup;

public class GMInventory : GMUIBase
{
	public UIPanel panel;
	
	public GMCharacter characterInfoUI;
	
	public UILabel[] pageLabel = new UILabel [5];
	[HideInInspector]
	public int Page = 0;
	
	public UISprite[] SmithGroupTab = new UISprite [2];

	public Transform slotPrefab;

	public Transform itemListGridTRS;
	private UIGrid itemListGrid;
	/// <summary>
	/// Filled together with DragDropItemItem in Awake, so index i in both lists refers to the same
	/// grid child.
	/// </summary>
	private List<GMInvenSlot> slotList = new List<GMInvenSlot>();

	private Color SelectedPageColor = new Color(1.0f, 0.8f, 0.3f);

	public enum INVENTORY_TYPE
	{
		EQUIP,
		SKILL,
		EQUIP_SKILL,
		SMITHY_ITEM,
		SMITHY_JOB,
		SMITHY_MATERIAL,
	};
	[HideInInspector]
	public INVENTORY_TYPE INVEN_TYPE;
	private GMData.ITEM_PART selectedPart;
	
	void Awake()
	{
		for(int i=0; i<itemListGridTRS.childCount; i++)
		{
			Transform trans = itemListGridTRS.GetChild(i);
			// A slot is added only when instantiation returns a script. This keeps the two lists
			// aligned for SlotRefresh.
			GMInvenSlot script = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, trans);
			if (script != null) {
				script.Init(panel.depth, 0);
				slotList.Add(script);
				DragDropItemItem.Add(trans.GetComponent<UIDragDropItem>());
			}
		}

		itemListGrid = itemListGridTRS.GetComponent<UIGrid>();
	}
	
	private List<GMData.Item> sortItem = new List<GMData.Item>();

	[HideInInspector]
	public List<UIDragDropItem> DragDropItemItem = new List<UIDragDropItem>(); 

	void OnEnable()
	{
		// The player's inventory is sorted again each time this object is enabled, before any
		// filtering.
		GMData.Player.Inven.SortItem();
	}
	
	public override void Init()
	{
		RefreshInventory ();
		// The character panel is shown only when this inventory is the current UI. The smithy tabs
		// are shown only when the smithy UI is current.
		if (GMSceneManager.SceneMgr.UiScene._currentUI == this)
		{
			characterInfoUI.Open();
		}
		else
		{
			characterInfoUI.Close();
		}

		for(int i = 0; i < SmithGroupTab.Length; ++i)
		{
			if(GMSceneManager.SceneMgr.UiScene._currentUI == GMSceneManager.SceneMgr.UiScene.GetSmithyUI)
				SmithGroupTab[i].cachedGameObject.SetActive(true);
			else
				SmithGroupTab[i].cachedGameObject.SetActive(false);
		}

	}

	public override bool IsNewIcon()
	{
		return false;
	}
	
	public void SortItemList()
	{
		switch(INVEN_TYPE)
		{
		// Picks the source array for the mode. EQUIP_SKILL, SMITHY_ITEM and SMITHY_JOB all read
		// GetItem.
		case INVENTORY_TYPE.EQUIP: 			SortList(GMData.Player.Inven.GetEquipment); 			break;
		case INVENTORY_TYPE.SKILL: 			SortList(GMData.Player.Inven.GetCard);					break;
		case INVENTORY_TYPE.EQUIP_SKILL:
		case INVENTORY_TYPE.SMITHY_ITEM:
		case INVENTORY_TYPE.SMITHY_JOB: 		SortList(GMData.Player.Inven.GetItem); 					break;
		case INVENTORY_TYPE.SMITHY_MATERIAL: SortList(GMData.Player.Inven.GetMaterial); 				break;
		}

		// Reposition re-lays out the grid after the filter changes.
		if(itemListGrid != null)
			itemListGrid.Reposition();
	}
	
	private void AddSortItem_EQUIP(GMData.Item item)
	{
		if( item.TYPE == GMData.TYPE.Equip )
		{
			// With no part chosen, every equipment item is listed. With a part, an item must have
			// that part and the selected character's job, and items missing from the item table
			// are dropped.
			if( selectedPart != GMData.ITEM_PART.NONE )
			{
				GMData.ItemData itemDat = GMDBData.instance._itemLoader.FindItem(item.ID);
				if( itemDat != null )
				{
					if( itemDat.part == selectedPart && itemDat.job == GMInventoryCharacterInfo.SelectedCharacter.job )
						sortItem.Add(item);
				}
			}
			else
			{
				sortItem.Add(item);
			}
		}
	}
	
	private void AddSortItem_SKILL(GMData.Item item)
	{
		// Only cards belonging to the selected character are listed. Nothing is listed when no
		// character is selected.
		if( item.TYPE == GMData.TYPE.Card && GMInventoryCharacterInfo.SelectedCharacter != null)
		{
			GMData.GMDwarfSkillCardData dat = GMDBData.instance._skillCardLoader.FindItem(item.ID);
			if( dat != null )
			{
				if( dat.CHAR_ID == GMInventoryCharacterInfo.SelectedCharacter.ID )
				{
					sortItem.Add(item);
				}
			}
		}
	}

	private void AddSortItem_EQUIP_SKILL(GMData.Item item)
	{
		if( item.TYPE == GMData.TYPE.Equip || item.TYPE == GMData.TYPE.Card )
		{
			sortItem.Add(item);
		}				
	}

	private void AddSortItem_SMITHY_MATERIAL(GMData.Item item)
	{
		if( item.TYPE == GMData.TYPE.Material )
		{
			// Unassigned materials are always listed. Assigned ones are listed only while more
			// remain than the smithy slots hold.
			if( item.EquipTarget == 0 )
			{
				sortItem.Add(item);
			}
			else
			{
				if( GMSmithy.GetSlotCount(item) < 0 )
				{
					// A negative slot count clears the assignment on the item itself before
					// listing it.
					item.EquipTarget = 0;
					sortItem.Add(item);
					return;
				}
				
				// Example: COUNT 5 with 3 placed leaves 2, so the material is listed. With 5
				// placed it leaves 0 and is hidden.
				if(item.COUNT - GMSmithy.GetSlotCount(item) > 0)
					sortItem.Add(item);
			}
		}		
	}
	
	private void SortList(GMData.Item[] itemArray)
	{
		// Clearing first keeps repeated refreshes from listing items twice.
		sortItem.Clear();
		for(int i = 0; i < itemArray.Length; ++i)
		{
			switch(INVEN_TYPE)
			{
			case INVENTORY_TYPE.EQUIP:				AddSortItem_EQUIP( itemArray[i] ); 			break;
			case INVENTORY_TYPE.EQUIP_SKILL:
			case INVENTORY_TYPE.SMITHY_ITEM:		AddSortItem_EQUIP_SKILL( itemArray[i] );	break;
			case INVENTORY_TYPE.SKILL:				AddSortItem_SKILL( itemArray[i] );			break;
			case INVENTORY_TYPE.SMITHY_MATERIAL:	AddSortItem_SMITHY_MATERIAL( itemArray[i] );break;
			}
		}
	}

	public void SetInventory(INVENTORY_TYPE invenType, GMData.ITEM_PART part)
	{
		INVEN_TYPE = invenType;
		selectedPart = part;

		SortItemList();
		// Every mode change returns to the first page.
		SetPage(0);

		if(invenType == INVENTORY_TYPE.SMITHY_MATERIAL)
		{
			SmithGroupTab[0].spriteName = "UI_BTN_9";
			SmithGroupTab[1].spriteName = "UI_BTN_3";
		}
		else if(invenType == INVENTORY_TYPE.SMITHY_ITEM)
		{
			SmithGroupTab[0].spriteName = "UI_BTN_3";
			SmithGroupTab[1].spriteName = "UI_BTN_9";
		}
	}
	
	public void Clk_LeftPage()
	{
		SetPage(Mathf.Max(0, Page - 1));
	}
	
	public void Clk_RightPage()
	{
		// Capped at index 9 to match the ten page buttons.
		SetPage(Mathf.Min(9, Page + 1));
	}

	private void SetPage(int page)
	{
		// Material pages and item pages are bought separately, so the open count depends on the
		// mode.
		int openPageCount = INVEN_TYPE == INVENTORY_TYPE.SMITHY_MATERIAL ? GMData.Player.Inven.MaterialPageBuyCount : GMData.Player.Inven.ItemPageBuyCount;

		if(page >= openPageCount)
		{
			InventoryBuyYesOrNoTextData popupData = new InventoryBuyYesOrNoTextData();
			if(INVEN_TYPE == INVENTORY_TYPE.SMITHY_MATERIAL)
			{
				popupData.OK = GMData.Player.Inven.BuyInventory_MaterialPage;
			}
			else
			{
				popupData.OK = GMData.Player.Inven.BuyInventory_ItemPage;
			}
			popupData.NO = null;
			// Example: with 2 item pages bought, a click on index 3 offers page 3 for purchase and
			// leaves Page and the slots unchanged.
			popupData.pageCnt = openPageCount + 1;
			Popup.Manager.Open<InventoryBuyYesOrNoTextData>(POPUP_TYPE.INVENTORY_BUY, popupData);
			return;
		}

		Page = page;
		PageRefresh();
		SlotRefresh();
	}
	
	public void Clk_Page_1() { SetPage(0); }
	public void Clk_Page_2() { SetPage(1); }
	public void Clk_Page_3() { SetPage(2); }
	public void Clk_Page_4() { SetPage(3); }
	public void Clk_Page_5() { SetPage(4); }
	public void Clk_Page_6() { SetPage(5); }
	public void Clk_Page_7() { SetPage(6); }
	public void Clk_Page_8() { SetPage(7); }
	public void Clk_Page_9() { SetPage(8); }
	public void Clk_Page_10() { SetPage(9); }
	
	public void PageRefresh()
	{
		int openPageCount = INVEN_TYPE == INVENTORY_TYPE.SMITHY_MATERIAL ? GMData.Player.Inven.MaterialPageBuyCount : GMData.Player.Inven.ItemPageBuyCount;

		for(int page=0; page<pageLabel.Length; page++)
		{
			if(pageLabel[page] != null)
			{
				pageLabel[page].color = page == Page ? SelectedPageColor : Color.white;
				
				// A locked page is grey even when it is the current page.
				if( page >= openPageCount )
				{
					pageLabel[page].color = Color.gray;
				}
			}
		}
	}
	
	private void SlotRefresh()
	{
		// Example: if InventorySlotMaxCount were 20, page index 1 would start at sortItem[20].
		int start = Page * GMData.Inventory.InventorySlotMaxCount;
		
		for (int i=0; i<slotList.Count; i++)
		{
			if (sortItem.Count > start + i)
			{
				switch (sortItem[start + i].TYPE)
				{
				case GMData.TYPE.Equip:
				case GMData.TYPE.Card:
					{
						slotList[i].SetInventorySlot(sortItem[start + i]);
						DragDropItemItem[i].enabled = true;
					} break;
				case GMData.TYPE.Material:
					{
						slotList[i].SetInventoryMaterialSlot(sortItem[start + i]);
						DragDropItemItem[i].enabled = true;
					} break;
				}
			}
			else
			{
				// Slots past the end of the list are reset and cannot be dragged.
				slotList[i].Init(panel.depth, panel.sortingOrder);
				DragDropItemItem[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// One instance is reused, and its fields are overwritten on every card click.
	/// </summary>
	private Popup.YesOrNoSkillCardData cardPopupData = new Popup.YesOrNoSkillCardData();

	public void Clk_InventorySlot(Transform slot)
	{
		if(slot == null)
			return;
		
		GMInvenSlot script = slot.GetComponentInChildren<GMInvenSlot>();
		if(script != null && script.linkItem != null)
		{
			if(script.linkItem.TYPE == GMData.TYPE.Equip)
			{
				Popup.Manager.Open<GMData.Item>(POPUP_TYPE.INVEN_ITEM_INFO, script.linkItem);
			}
			else if(script.linkItem.TYPE == GMData.TYPE.Material)
			{
				Popup.Manager.Open<GMData.Item>(POPUP_TYPE.INVEN_MATERIAL_INFO, script.linkItem);
			}
			else if(script.linkItem.TYPE == GMData.TYPE.Card)
			{
				GMData.GMDwarfSkillCardData dwarfSkillCardData = GMDBData.instance._skillCardLoader.FindItem(script.linkItem.ID);
				
				cardPopupData.char_id = dwarfSkillCardData.CHAR_ID;
				cardPopupData.skillList = dwarfSkillCardData.Skill;
				cardPopupData.cardTier = dwarfSkillCardData.Tier;
				cardPopupData.type = SkillCardType.InvenOK;
				cardPopupData.cardData = dwarfSkillCardData;
				Popup.Manager.Open<YesOrNoSkillCardData>(POPUP_TYPE.YesOrNoSkillCard, cardPopupData);
			}
		}
	}
	
	public static void DragItemEquipment(GMData.Item item)
	{
		if(item == null)
			return;
		
		// A nonzero EquipTarget is first unequipped from the character that holds it. This happens
		// even if the job check below then fails, which leaves the item unequipped.
		if(item.EquipTarget != 0)
		{
			GMData.Character otherHandCharacter = GMData.Player.GetCharacter(item.EquipTarget);
			
			if (otherHandCharacter != null)
				otherHandCharacter.UnEquip(item);
		}


		GMData.ItemData itemData = GMDBData.instance._itemLoader.FindItem(item.ID);
		if( itemData != null )
		{
			if( GMInventoryCharacterInfo.SelectedCharacter != null )
			{
				if(GMInventoryCharacterInfo.SelectedCharacter.job == itemData.job)
				{
					switch( itemData.part )
					{
					case GMData.ITEM_PART.Weapon:
						GMInventoryCharacterInfo.SelectedCharacter.Weapon = item;
						break;
					case GMData.ITEM_PART.Helm:
						GMInventoryCharacterInfo.SelectedCharacter.Helm = item;
						break;
					case GMData.ITEM_PART.Armor:
						GMInventoryCharacterInfo.SelectedCharacter.Armor = item;
						break;
					case GMData.ITEM_PART.Boots:
						GMInventoryCharacterInfo.SelectedCharacter.Boots = item;
						break;
					case GMData.ITEM_PART.Accessory:
						// The first accessory fills Accessory1. Later ones always go to
						// Accessory2, replacing what was there.
						if( GMInventoryCharacterInfo.SelectedCharacter.Accessory1 == null )
							GMInventoryCharacterInfo.SelectedCharacter.Accessory1 = item;
						else
							GMInventoryCharacterInfo.SelectedCharacter.Accessory2 = item;
						break;
					}
				}
			}
		}

		RefreshInventory();
	}

	public void Clk_TabSmithyMatrial()
	{
		SetInventory(GMInventory.INVENTORY_TYPE.SMITHY_MATERIAL, GMData.ITEM_PART.NONE);
	}

	public void Clk_TabSmithyItem()
	{
		SetInventory(GMInventory.INVENTORY_TYPE.SMITHY_ITEM, GMData.ITEM_PART.NONE);
	}

	public static void DragCardEquipment(GMData.Item item)
	{
		if(item == null)
			return;
		
		GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI.inventoryCharacter.skill.AddCard(item);
		RefreshInventory();
	}
	
	public static void DragMaterialSmithySlot(GameObject surface,GMData.Item item)
	{
		if(item == null)
			return;
		
		GMSceneManager.SceneMgr.UiScene.GetSmithyUI.EquipSlot(surface,item);
		RefreshInventory();
	}
	
	public static void RefreshInventory()
	{
		// The current page is kept, so the slots are refilled from the new list at the same
		// offset.
		GMSceneManager.SceneMgr.UiScene.GetInventoryUI.SortItemList();
		GMSceneManager.SceneMgr.UiScene.GetInventoryUI.SlotRefresh();
		
		GMSceneManager.SceneMgr.UiScene.GetInventoryUI.characterInfoUI.inventoryCharacter.RefreshUI();
	}

	public override void Exit()
	{
		characterInfoUI.Close();
	}

	public override void RefreshUI()
	{
		RefreshInventory();
	}
}
