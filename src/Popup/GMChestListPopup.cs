/*
 * Shows the rewards of an opened chest and grants them to the player while filling the slots. Open
 * builds one GMInvenSlot under each grid child, only on the first open. SetData resets and hides
 * every slot, shows one slot per reward entry, credits currency, recipes or items, and resizes the
 * background by row count. SetData relies on Open having built the slots first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Popup
{
    public class GMItemSlot
    {
        public GameObject gameoObject;
        public void SetRecipe(GMData.GRADE grade)
        {
        }
        public void SetCoin(int cnt)
        {
        }
        public void SetDragon(int cnt)
        {
        }
        public void SetItem(int id, int cnt)
        {

        }
    }

    public class GMChestListPopup : GMPopupBase
    {        
        public Transform slotPrefab;
        public UIGrid _grid;
        public UISprite _spriteBG;
        /// <summary>
        /// Built once in Open, one per grid child, and reused by every later SetData.
        /// </summary>
        private List<GMInvenSlot> _itemSlotList = new List<GMInvenSlot>();
        public override void SetData<T>(T t)
        {
            ChestPopupListData[] items = t as ChestPopupListData[];
            // Every slot gets the panel's depth and sorting order, a 100x100 size and an empty
            // state, and its parent is hidden so nothing from a previous chest stays visible.
            for (int j = 0; j < _itemSlotList.Count; j++)
            {
                _itemSlotList[j].Init(_panel.depth, _panel.sortingOrder);
                _itemSlotList[j].SetSlotLocalSize(Vector2.one * 100);
                _itemSlotList[j].Empty();
                _itemSlotList[j].gameObject.transform.parent.gameObject.SetActive(false);
            }
            // Slot i shows item i, so the item count must not exceed the slot count.
            for (int i = 0; i < items.Length; i++)
            {
                if (_itemSlotList[i] != null) 
                {
                    _itemSlotList[i].gameObject.transform.parent.gameObject.SetActive(true);
                    switch (items[i].ID)
                    {
                        // These four IDs match COIN_ID, DRAGON_ID, KEY_ID and POTION_ID in
                        // GMChestOpenPopup; each shows the icon with CNT and adds CNT to that
                        // currency.
                        case 26001:                            
                            _itemSlotList[i].UIImageSlotID(items[i].ID, items[i].CNT);
                            GMData.Player.COIN.Take(items[i].CNT);
                            break;
                        case 26002:
                            _itemSlotList[i].UIImageSlotID(items[i].ID, items[i].CNT);
                            GMData.Player.DRAGON.Take(items[i].CNT);
                            break;
                        case 26003:
                            _itemSlotList[i].UIImageSlotID(items[i].ID, items[i].CNT);
                            GMData.Player.KEY.Take(items[i].CNT);
                            break;
                        case 26004:
                            _itemSlotList[i].UIImageSlotID(items[i].ID, items[i].CNT);
                            GMData.Player.POTION.Take(items[i].CNT);
                            break;
                        // Recipe rewards draw a random recipe of NORMAL, SPECIAL or LEGEND grade
                        // by ID; CNT is ignored and at most one recipe is granted.
                        case 26101:
                        case 26102:
                        case 26103:
                            {
                                int r_id = 0;
                                if (items[i].ID == 26101) {
                                    r_id = GMDBData.instance._recipeLoader.GetRandomRecipeID(GMData.GRADE.NORMAL);
                                }
                                else if (items[i].ID == 26102) {
                                    r_id = GMDBData.instance._recipeLoader.GetRandomRecipeID(GMData.GRADE.SPECIAL);
                                }
                                else if (items[i].ID == 26103) {
                                    r_id = GMDBData.instance._recipeLoader.GetRandomRecipeID(GMData.GRADE.LEGEND);
                                }                                
                                GMData.GMRecipeData recipe = GMDBData.instance._recipeLoader.FindRecipeData(r_id);
                                if (recipe != null) 
                                {                                    
                                    // A recipe the player already owns turns into one key instead;
                                    // if FindRecipeData returns null, the slot is visible but
                                    // stays empty.
                                    if (!GMData.Player.recipe.Contains(recipe.ID))
                                    {
                                        GMData.Player.recipe.AddItem(r_id);
                                        _itemSlotList[i].UIImageSlotID(recipe.ID, 1);
                                    }
                                    else 
                                    {
                                        _itemSlotList[i].UIImageSlotID(26003, 1);
                                        GMData.Player.KEY.Take(1);
                                    }
                                }
                            }
                            break;
                        default:                            
                            // Other IDs are looked up as items: Material adds CNT, every other
                            // type adds one item whatever CNT is. If the lookup fails, nothing is
                            // granted and the null data still goes to SetMakeSuccessSlot.
                            GMData.ItemData ItemData = GMDBData.instance._itemLoader.FindItem(items[i].ID);
                            if (ItemData != null)
                            {
                                switch (ItemData.type)
                                {
                                    default:
                                        GMData.Player.Inven.AddItem(items[i].ID);
                                        break;
                                    case GMData.TYPE.Material:
                                        GMData.Player.Inven.AddMaterial(items[i].ID, items[i].CNT);
                                        break;
                                }
                            }
                            _itemSlotList[i].SetMakeSuccessSlot(ItemData, items[i].CNT);
                            break;
                    }
                }
            }
            // Integer division: 9 items with maxPerLine 4 give 9 / 5 = 1 row, so the background
            // becomes 200 + 150 = 350 high.
            int rowCnt = items.Length / (_grid.maxPerLine+1);
            _spriteBG.height = 200 + rowCnt * 150;
            // Enabling the grid and calling Reposition re-lays out the slots after their parents
            // were shown or hidden.
            _grid.enabled = true;
            _grid.Reposition();
        }
        public override void Close()
        {
            gameObject.SetActive(false);
        }
        public override void Open()
        {
            gameObject.SetActive(true);
            // Slots are created only when the list is empty, so later opens reuse them.
            if (_itemSlotList.Count <= 0)
            {
                Transform table = _grid.transform;
                for (int i = 0; i < table.childCount; i++)
                {
                    Transform findTrans = table.GetChild(i);
                    if (findTrans != null)
                    {
                        // Each slot is placed under a grid child; SetData shows or hides that
                        // parent, not the slot itself.
                        GMInvenSlot slot = MyUtil.UnityResources.Instantiate<GMInvenSlot>(slotPrefab, findTrans);                       

                        if (slot != null)
                        {
                            slot.Empty();
                            slot.Init(_panel.depth, _panel.sortingOrder);                            
                            _itemSlotList.Add(slot);
                        }
                    }

                }
            }
        }
        public void Clk_Close()
        {
            Manager.Close();
        }
    }

    public class ChestPopupListData
    {
        public int ID;
        public int CNT;
        public bool isRecipe;
    }
}
