/*
 * Drives one grid cell that can show one of several item views (equipment, card, material, recipe,
 * lodging and crafting) and keeps just one of them open at a time. Init must run first. It clears
 * the cell, passes the panel depth and sorting order to each view, and wires the crafting helper
 * to the item, material and card views. Each Set method looks up the item's table entry, picks a
 * tier background sprite from Tier - 1, and calls AllClose with the view it wants to keep before
 * opening that view. Most inventory Set methods also record the shown item in linkItem. A sub
 * panel drawn two layers above the views holds the check box and shadow overlays, and its
 * visibility also decides isDrag.
 */
using UnityEngine;
using GMUI;
using GMData;
using MyUtil.GMConst;

public class GMInvenSlot : MonoBehaviour
{
    public GMSlotItem item;
    public GMSlotCard card;
    public GMSlotMaterial material;
    public GMSlotRecipeItem recipe;
    public GMMakeRestSlot rest;

    /// <summary>
    /// Shared by every slot. SetInventorySlot sets it only when the tutorial state and the card id
    /// both match. Nothing in this class ever clears it.
    /// </summary>
    public static Transform tutorialItemSlot = null;

    public UISprite tierBgSprite;
    /// <summary>
    /// The inventory item this cell shows. Smithy make slots compare it by reference to find the
    /// same item already placed in another make slot.
    /// </summary>
    [HideInInspector]
    public GMData.Item linkItem;

    [SerializeField]
    private UISprite checkBox;

    [SerializeField]
    private UISprite shadowBox;

    [SerializeField]
    private UIPanel subPanel;

    /// <summary>
    /// Built in code rather than assigned in the inspector. Its item, material and card views are
    /// only connected once Init calls SetSlot.
    /// </summary>
    private GMSlotMake make = new GMSlotMake();

    public void Init(int panelDepth, int sortingOrder = 0)
    {
        // Empty closes every view and hides the overlays and background before each view's own
        // Init runs.
        this.Empty();
        this.linkItem = null;

        this.item.Init(panelDepth, sortingOrder);
        this.card.Init(panelDepth, sortingOrder);
        this.material.Init(panelDepth, sortingOrder);
        this.recipe.Init(panelDepth, sortingOrder);
        this.rest.Init(panelDepth, sortingOrder);
        this.make.SetSlot(this.item, this.material, this.card);

        // Adding 2 to both depth and sorting order keeps the check box and shadow overlays drawn
        // above the item views, which sit at panelDepth.
        this.subPanel.depth = panelDepth + 2;
        this.subPanel.sortingOrder = sortingOrder + 2;
    }
    public void SetPanelDepth(int depth, int sortingOrder)
    {
        this.item.SetPanelDepth(depth, sortingOrder);
        this.card.SetPanelDepth(depth, sortingOrder);
        this.material.SetPanelDepth(depth, sortingOrder);
        this.recipe.SetPanelDepth(depth, sortingOrder);
        this.rest.SetPanelDepth(depth, sortingOrder);

        this.subPanel.depth = depth + 2;
        this.subPanel.sortingOrder = sortingOrder + 2;
    }

    public void SetSlotLocalSize(Vector2 size)
    {
        // Every view gets the same clip rectangle centred on its panel origin. For example, a size
        // of (100, 120) gives Vector4(0, 0, 100, 120).
        this.item.panel.baseClipRegion = new Vector4(0, 0, size.x, size.y);   
        this.card.panel.baseClipRegion = new Vector4(0, 0, size.x, size.y);
        this.material.panel.baseClipRegion = new Vector4(0, 0, size.x, size.y);
        this.recipe.panel.baseClipRegion = new Vector4(0, 0, size.x, size.y);
        this.rest.panel.baseClipRegion = new Vector4(0, 0, size.x, size.y);
    }

    /// <summary>
    /// With no arguments it closes all six views. With one argument it closes the other five and
    /// leaves the named view in whatever state it already had; it is not reopened here.
    /// </summary>
    void AllClose(params GMSlotBase[] notClose)
    {
        if (notClose == null || notClose.Length <= 0)
        {
            this.item.Close();
            this.card.Close();
            this.material.Close();
            this.recipe.Close();
            this.make.Close();
            this.rest.Close();
        }
        else
        {
            for (int i = 0; i < notClose.Length; i++)
            {
                if (notClose[i] != this.item)
                    this.item.Close();

                if (notClose[i] != this.card)
                    this.card.Close();

                if (notClose[i] != this.material)
                    this.material.Close();

                if (notClose[i] != this.recipe)
                    this.recipe.Close();

                if (notClose[i] != this.make)
                    this.make.Close();

                if (notClose[i] != this.rest)
                    this.rest.Close();
            }
        }
    }

    /// <summary>
    /// 인벤토리. 등록개체의 슬롯(무기, 방어구, 카드) 썸네일을 활성화. Recipe 와 Material 은 별도함수
    /// </summary>
    /// <param name="invenItem">등록 개체</param>
    public void SetInventorySlot(GMData.Item invenItem)
    {
        GMData.ItemData itemDB = GMDBData.instance._itemLoader.FindItem(invenItem.ID);

        // The sprite lookup receives Tier - 1, so an item of Tier 1 asks for background index 0.
        this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);
        this.tierBgSprite.gameObject.SetActive(true);
        // Only Equip and Card open a view here. Any other type closes nothing and opens nothing,
        // but it still gets the background and the linkItem assignment.
        switch (invenItem.TYPE)
        {
            case GMData.TYPE.Equip:
                this.AllClose(this.item);
                this.item.SetUI(itemDB, invenItem);
                this.item.Open();
                break;
            case GMData.TYPE.Card:
                this.AllClose(this.card);
                this.card.SetUI(itemDB, invenItem);
                this.card.Open();
                break;
        }

        this.linkItem = invenItem;

        // Remembers this cell's transform for the tutorial, only during save step 3 and only for
        // card 12077.
        if (GMTutorialManager.IsTutorialPlay &&
            GMTutorialManager.TutoriaSaveID == 3 &&
            invenItem.TYPE == GMData.TYPE.Card &&
            invenItem.ID == 12077)
        {
            tutorialItemSlot = this.transform;
        }
    }

    /// <summary>
    /// 인벤토리. 재료슬롯의 썸네일 활성화
    /// </summary>
    /// <param name="invenItem">등록 개체</param>
    public void SetInventoryMaterialSlot(GMData.Item invenItem)
    {
        GMData.ItemData itemDB = GMDBData.instance._itemLoader.FindItem (invenItem.ID);

        this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);
        this.tierBgSprite.gameObject.SetActive(true);
        this.AllClose(this.material);
        this.material.SetUI(itemDB, invenItem);
        this.material.Open();

        this.linkItem = invenItem;
    }

    public void SetSmithyMaterialSlot(GMData.Item invenItem, int cnt)
    {
        GMData.ItemData itemDB = GMDBData.instance._itemLoader.FindItem(invenItem.ID);

        this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);
        this.tierBgSprite.gameObject.SetActive(true);
        // Same flow as SetInventoryMaterialSlot, except the material view also receives cnt
        // through SetSmithySlotUI.
        this.AllClose(this.material);
        this.material.SetSmithySlotUI(itemDB, invenItem, cnt);
        this.material.Open();

        this.linkItem = invenItem;
    }

    /// <summary>
    /// 제빵소. 제작 슬롯의 썸네일 활성화, 해당 invenItem이 다른 제작슬롯에 이미 등록되어있는경우, 해당슬롯 초기화하며 신규슬롯에 등록
    /// </summary>
    /// <param name="slotIDX">슬롯 인덱스</param>
    /// <param name="invenItem">등록 개체</param>
    public void SetSmithyMakeSlot(int slotIDX, GMData.Item invenItem, int cnt)
    {
        // For non-material items, EquipTarget serves as the make-slot marker. A value above 10
        // makes the method return without changing anything. A nonzero value means the item
        // already sits in a make slot, so every smithy make slot holding that same reference is
        // unlinked and closed before it moves here.
        if(invenItem.TYPE != GMData.TYPE.Material)
        {
            if (invenItem.EquipTarget > 10)
                return;

            if(invenItem.EquipTarget != 0)
            {
                for (int i = 0; i < GMSceneManager.SceneMgr.UiScene.GetSmithyUI.makeSlot.Length; i++)
                {
                    if (GMSceneManager.SceneMgr.UiScene.GetSmithyUI.makeSlot[i].linkItem == invenItem)
                    {
                        GMSceneManager.SceneMgr.UiScene.GetSmithyUI.makeSlot[i].linkItem = null;
                        GMSceneManager.SceneMgr.UiScene.GetSmithyUI.makeSlot[i].make.Close();
                    }
                }
            }
        }

        this.AllClose(this.make);
        this.make.Open();

        this.tierBgSprite.gameObject.SetActive(true);
        GMData.ItemData itemDB = GMDBData.instance._itemLoader.FindItem(invenItem.ID);
        // Cards use the _C background set and all other types use _M, both indexed by Tier - 1.
        if (itemDB.type == TYPE.Card)
            this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_C(itemDB.Tier - 1);
        else
            this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);
        switch (itemDB.type)
        {
            case GMData.TYPE.Card:
            case GMData.TYPE.Equip:
                this.linkItem = invenItem;
                // Stamping the slot index here is what lets the check above find and clear this
                // slot later.
                invenItem.EquipTarget = slotIDX;
                this.make.SetItem(itemDB, invenItem);
                break;
            case GMData.TYPE.Material:
                // The shown material count is capped at what the player owns. For example, owning
                // 5 with cnt 8 shows 5. Materials do not set linkItem or EquipTarget.
                this.make.SetMaterial(itemDB, invenItem, Mathf.Min(invenItem.COUNT, cnt), slotIDX);
                break;
        }
    }
    /// <summary>
    /// 제빵소. 제작슬롯소속 등록개체의 총수량
    /// </summary>
    public int GetSmithyMakeSlotCnt()
    {
        // Returns the crafting helper's total for whatever this make slot currently holds.
        return this.make.GetItemTotalCount;
    }

    /// <summary>
    /// 숙소. 숙소 슬롯의 썸네일 활성화
    /// </summary>
    public void SetRestAutoFill(int slotIDX, int itemID, int cnt, GMData.JOB job)
    {
        // Works from a table id rather than an inventory instance, so linkItem is untouched. cnt
        // and job are used only for materials.
        this.AllClose(this.rest);
        this.rest.Open();

        GMData.ItemData itemDB = GMDBData.instance._itemLoader.FindItem(itemID);
        switch (itemDB.type)
        {
            case GMData.TYPE.Equip:
                this.rest.SetItem(itemDB);
                break;
            case GMData.TYPE.Card:
                this.rest.SetCard(itemDB.itemID);
                break;
            case GMData.TYPE.Material:
                this.rest.SetMaterial(itemDB, cnt, job);
                break;
        }
    }

    public void UseItem()
    {
        // Delegates removal of the placed item to the crafting helper.
        this.make.DeleteItem();
    }

    public int GetSmithyEquipCount(GMData.Item item)
    {
        // Asks the crafting helper how many of the given item this slot holds.
        return this.make.GetItemCount(item);
    }

    public int GetSmithyEquipCount()
    {
        // Same value as GetSmithyMakeSlotCnt.
        return this.make.GetItemTotalCount;
    }

    public int GetItemMakePrice()
    {
        return this.make.GetItemMakePrice();
    }

    public int GetItemMakeSlotID()
    {
        return this.make.SlotItemID;
    }

    public void SetRecipeSlot(GMData.GMRecipeData recipeData, GMData.ItemData itemDB)
    {
        this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);
        this.tierBgSprite.gameObject.SetActive(true);
        // The recipe view is filled from recipeData, while the background tier comes from itemDB.
        // linkItem is not changed.
        this.AllClose(this.recipe);
        this.recipe.SetUI(recipeData);
        this.recipe.Open();
    }

    public void SubPanel(bool isOn)
    { 
        // Hiding the sub panel also switches off both overlays, so neither reappears when the
        // panel is shown again.
        this.subPanel.gameObject.SetActive(isOn);
        if (!isOn)
        {
            this.Deactivate(false);
            this.CheckBox(false);
        }
    }
    public void Deactivate(bool isOn)
    {
        this.shadowBox.gameObject.SetActive(isOn);
    }
    /// <summary>
    /// Both flags are read straight from whether the overlay objects are active, so they only
    /// reflect what Deactivate, CheckBox, SubPanel and Empty last set.
    /// </summary>
    public bool IsDeactivate { get { return this.shadowBox.gameObject.activeSelf; } }
    public bool IsCheckedBox { get { return this.checkBox.gameObject.activeSelf; } }
    public void CheckBox(bool isOn)
    {
        this.checkBox.gameObject.SetActive(isOn);
    }

    /// <summary>
    /// Resets the cell to blank: all views closed, overlays and sub panel hidden, and background
    /// off. It does not clear linkItem.
    /// </summary>
    public void Empty()
    {
        this.AllClose();
        this.Deactivate(false);
        this.CheckBox(false);
        this.subPanel.gameObject.SetActive(false);
        this.tierBgSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true only while the sub panel is hidden. Showing the overlay panel therefore blocks
    /// dragging.
    /// </summary>
    public bool isDrag
    {
        get
        {
            var isDrag = this.subPanel.gameObject.activeSelf;

            return isDrag ? false : true;
        }
    }

    /// <summary>
    /// Clears the cell first, so a null itemDB leaves it empty. The views receive a null inventory
    /// item and draw from table data alone.
    /// </summary>
    public void SetMakeSuccessSlot(GMData.ItemData itemDB, int cnt)
    {
        Empty();
        if (itemDB != null)
        {
            this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);
            this.tierBgSprite.gameObject.SetActive(true);
            switch (itemDB.type)
            {
                case GMData.TYPE.Equip:
                    this.item.SetUI(itemDB, (GMData.Item)null);
                    this.item.Open();
                    break;
                case GMData.TYPE.Material:
                    this.material.SetSmithySlotUI(itemDB, null, cnt);
                    this.material.Open();
                    break;
                case GMData.TYPE.Card:
                    this.card.SetUI(itemDB, (GMData.Item)null);
                    this.card.Open(); 
                    break;
            }
        }
    }

    /// <summary>
    /// Fills the material view directly. tier is already a 0-based index here and is used for both
    /// the tier line and the background. The count is grouped, so 12345 shows as "12,345".
    /// </summary>
    private void UIImageSlot(string spriteName, int cnt, int tier)
    {
        material.gradeEffect.Empty();
        material.Open();
        material.newSprite.gameObject.SetActive(false);
        material.tierSprite.spriteName = GMConstData.GetTierLineSpriteName(tier);
        tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(tier);
        material.iconSprite.spriteName = spriteName;
        material.countLabel.text = cnt.ToString ("n0");
    }

    private void UIImageSlotStr(string spriteName, int cnt, int tier)
    {
        // Forwards its arguments unchanged to UIImageSlot.
        UIImageSlot(spriteName, cnt, tier);
    }
    /// <summary>
    /// id 에 따라서 아이템종류별 썸네일 활성화
    /// </summary>
    /// <param name="id">ItemData id</param>
    /// <param name="cnt">드랍수량</param>
    public void UIImageSlotID(int id, int cnt)
    {
        Empty();
        this.tierBgSprite.gameObject.SetActive(true);
        // Ids 26001 to 26004 skip the item table and use fixed sprite names at tier index 0.
        switch (id)
        {
            case 26001:
                UIImageSlot("coin", cnt, 0);
                break;
            case 26002:
                UIImageSlot("dragon", cnt, 0);
                break;
            case 26003:
                UIImageSlot("key", cnt, 0);
                break;
            case 26004:
                UIImageSlot("UI_ICON_POTION", cnt, 0);
                break;
            default:
                GMData.ItemData itemDB = GMDBData.instance._itemLoader.FindItem(id);
                if (itemDB != null)
                {
                    if (itemDB.type == GMData.TYPE.Card)
                    {
                        this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_C(itemDB.Tier - 1);
                        this.card.Open();
                        this.card.SetUI(false, itemDB);
                    }
                    else if (itemDB.spriteName.Contains("Recipe"))
                    {
                        // Items whose sprite name contains "Recipe" are drawn through the recipe
                        // table under the same itemID, and the background tier is taken from the
                        // recipe's Tier.
                        GMData.GMRecipeData recipeData = GMDBData.instance._recipeLoader.FindRecipeData(itemDB.itemID);
                        this.recipe.SetUI(recipeData);
                        this.tierBgSprite.spriteName = GMConstData.GetTierBGSpriteName_M(recipeData.Tier - 1);
                        this.recipe.Open();
                    }
                    else
                    {
                        UIImageSlot(itemDB.spriteName, cnt, itemDB.Tier - 1);
                    }
                }
                else
                {
                    // An id missing from the table still shows the count, with an empty sprite
                    // name and tier index 0.
                    UIImageSlot(string.Empty, cnt, 0);
                }
                break;
         }
       }
}
