/*
 * Keeps the player's bag as two lists, one for equipment and cards and one for stackable
 * materials, each sized in pages of 40 slots that can be bought with DRAGON currency. Adding,
 * using, deleting and sorting edit these lists in place and then ask the UI scene to redraw, and
 * most material changes also push the new total for that ID to the material info panel. Materials
 * stack up to GMConstData.ITEM_MAX_COUNT per entry, so one ID can span several entries, and counts
 * are summed across them. Page counts, like the Item fields, are held as encrypted strings and
 * decoded on every read.
 */
namespace GMData
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Inventory
    {
        /// <summary>
        /// Slots per page; ItemMax and MaterialMax are the page count times this, so one page gives
        /// 40 slots and ten pages give 400.
        /// </summary>
        public const int InventorySlotMaxCount = 40;
        /// <summary>
        /// Holds every non-material entry; AddItem appends here and DeleteItem removes from here
        /// anything whose TYPE is not Material.
        /// </summary>
        private List<Item> ItemList = new List<Item>();
        /// <summary>
        /// Encrypted page counts behind ItemPageBuyCount and MaterialPageBuyCount; read and write
        /// them only through those properties so the value is decrypted and encrypted consistently.
        /// </summary>
        private string _itemPageBuyCount = string.Empty;
        private string _materialPageBuyCount = string.Empty;
        /// <summary>
        /// Upper bound for both page counts, applied by the Mathf.Min in the two buy methods.
        /// </summary>
        public const int InventoryMaxPage = 10;
        /// <summary>
        /// Material stacks; the same ID may appear in several entries, each holding at most
        /// ITEM_MAX_COUNT units.
        /// </summary>
        private List<Item> MaterialList = new List<Item>();
        /// <summary>
        /// Scratch buffer reused by the filter getters; each call clears it and returns a new array
        /// from ToArray, so arrays handed out earlier are not changed by later calls.
        /// </summary>
        private List<Item> ReturnList = new List<Item>();

        public Inventory()
        {
            // Starts with one bought page of each kind, which is 40 slots; going through the
            // setters stores an encrypted 1 instead of leaving the empty string.
            this.ItemPageBuyCount = 1;
            this.MaterialPageBuyCount = 1;
        }

        /// <summary>
        /// Adds one new entry with COUNT 1 and the type and sprite name from the item table; these
        /// entries never stack, so each call takes a slot. Returns the new Item, or shows the
        /// notice text and returns null when the list already holds ItemMax entries.
        /// </summary>
        public Item AddItem(int ID)
        {
            if (this.ItemList.Count < this.ItemMax)
            {
                ItemData data = GMDBData.instance._itemLoader.FindItem(ID);
                Item item = new Item {
                    ID = ID,
                    COUNT = 1,
                    TYPE = data.type,
                    ImageName = data.spriteName
                };
                this.ItemList.Add(item);
                if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
                {
                    GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
                }
                return item;
            }
            if (GMSceneManager.SceneMgr.UiScene._notifyUI != null)
            {
                GMSceneManager.SceneMgr.UiScene._notifyUI.OnOpenText("가방이 가득 찼습니다.");
            }
            return null;
        }

        /// <summary>
        /// Tops up existing stacks of this ID first and opens new entries only for the remainder.
        /// Returns false without adding anything when a remainder is left and no free slot exists,
        /// otherwise adds all cnt units and returns true. The gold-get achievement call happens
        /// before the capacity check, so it runs on both outcomes.
        /// </summary>
        public bool AddMaterial(int ID, int cnt = 1)
        {
            ACHIVEMENT.GOLD_GET.SetGoldGet(ID, cnt);
            // Walks the stacks in list order and fills each one with this ID until cnt runs out.
            // Example with a cap of 99: a stack at 90 and cnt 15 becomes a stack of 99 and leaves
            // cnt 6 for a new entry.
            for (int i = 0; i < this.MaterialList.Count; i++)
            {
                if (this.MaterialList[i].ID == ID)
                {
                    if ((this.MaterialList[i].COUNT + cnt) <= MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT)
                    {
                        this.MaterialList[i].COUNT += cnt;
                        cnt = 0;
                    }
                    else
                    {
                        // Only the room left in this stack is taken; a stack already at the cap
                        // gives 0 and cnt stays the same.
                        int num2 = MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT - this.MaterialList[i].COUNT;
                        cnt -= num2;
                        this.MaterialList[i].COUNT = MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT;
                    }
                }
                if (cnt <= 0)
                {
                    break;
                }
            }
            // The capacity check looks for room for a single extra entry, even when the loop below
            // may split the remainder into several entries.
            if ((cnt > 0) && ((this.MaterialList.Count + 1) > this.MaterialMax))
            {
                if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
                {
                    GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
                }
                if (GMSceneManager.SceneMgr.UiScene._notifyUI != null)
                {
                    GMSceneManager.SceneMgr.UiScene._notifyUI.OnOpenText("가방이 가득 찼습니다.");
                }
                return false;
            }
            // Splits the remainder into full stacks plus one partial stack; with a cap of 99, cnt
            // 250 becomes entries of 99, 99 and 52.
            while (cnt > 0)
            {
                ItemData data = GMDBData.instance._itemLoader.FindItem(ID);
                Item item = new Item {
                    ID = ID,
                    TYPE = TYPE.Material,
                    ImageName = data.spriteName
                };
                if (cnt > MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT)
                {
                    cnt -= MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT;
                    item.COUNT = MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT;
                }
                else
                {
                    item.COUNT = cnt;
                    cnt = 0;
                }
                this.MaterialList.Add(item);
            }
            // Redraws the whole UI scene, then sends the new summed count for this ID to the
            // material info panel.
            GMSceneManager.SceneMgr.UiScene.RefreshUI();
            GMSceneManager.SceneMgr.UiScene.materialInfo.Refresh(ID.ToString(), this.GetMaterialCount(ID));
            return true;
        }

        /// <summary>
        /// Buys the next item page. The target page count is the current count plus one, clamped at
        /// InventoryMaxPage, and its price comes from the buy popup's table for that page number.
        /// The page count is raised before the DRAGON currency is spent. With too little currency a
        /// text popup opens and nothing changes.
        /// </summary>
        public void BuyInventory_ItemPage()
        {
            int itemPageBuyCount = Mathf.Min(this.ItemPageBuyCount + 1, InventoryMaxPage);
            int inventoryPageMoney = Popup.GMInventoryBuyPopup.GetInventoryPageMoney(itemPageBuyCount);
            if (Player.DRAGON.Count >= inventoryPageMoney)
            {
                this.ItemPageBuyCount = itemPageBuyCount;
                Player.DRAGON.Use(inventoryPageMoney);
                GMSceneManager.SceneMgr.UiScene.GetInventoryUI.PageRefresh();
            }
            else
            {
                Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, "UI_MONEY_NOT_ENOUGH_GEM");
            }
        }

        /// <summary>
        /// Same flow as BuyInventory_ItemPage, but it raises MaterialPageBuyCount and so
        /// MaterialMax.
        /// </summary>
        public void BuyInventory_MaterialPage()
        {
            int materialPageBuyCount = Mathf.Min(this.MaterialPageBuyCount + 1, InventoryMaxPage);
            int inventoryPageMoney = Popup.GMInventoryBuyPopup.GetInventoryPageMoney(materialPageBuyCount);
            if (Player.DRAGON.Count >= inventoryPageMoney)
            {
                this.MaterialPageBuyCount = materialPageBuyCount;
                Player.DRAGON.Use(inventoryPageMoney);
                GMSceneManager.SceneMgr.UiScene.GetInventoryUI.PageRefresh();
            }
            else
            {
                Popup.Manager.Open(Popup.POPUP_TYPE.TextOk, "UI_MONEY_NOT_ENOUGH_GEM");
            }
        }

        /// <summary>
        /// Compares the decimal string of each entry's ID, so "12" finds ID 12 while "012" does
        /// not.
        /// </summary>
        public bool ContainsEquipment(string ID)
        {
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                if (this.ItemList[i].ID.ToString().Equals(ID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear scan of ItemList that returns true at the first entry with this ID.
        /// </summary>
        public bool ContainsEquipment(int ID)
        {
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                if (this.ItemList[i].ID == ID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// String lookup for materials, compared the same way as ContainsEquipment(string).
        /// </summary>
        public bool ContainsMaterial(string ID)
        {
            for (int i = 0; i < this.MaterialList.Count; i++)
            {
                if (this.MaterialList[i].ID.ToString().Equals(ID))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ContainsMaterial(int ID)
        {
            for (int i = 0; i < this.MaterialList.Count; i++)
            {
                if (this.MaterialList[i].ID == ID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes this exact Item object from the list chosen by its TYPE. Item does not override
        /// Equals, so List.Remove matches by reference, and a copy made with Item.Copy would not be
        /// found.
        /// </summary>
        public void DeleteItem(Item item)
        {
            switch (item.TYPE)
            {
                case TYPE.Material:
                    this.MaterialList.Remove(item);
                    break;
                default:
                    this.ItemList.Remove(item);
                    break;
            }
            if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
            {
                GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
            }
        }

        /// <summary>
        /// Lowers the entry by cnt and removes it once COUNT reaches zero or below. After that the
        /// material panel gets the summed count for item.ID and the current UI is redrawn.
        /// </summary>
        public void DeleteItem(Item item, int cnt)
        {
            item.COUNT -= cnt;
            if (item.COUNT <= 0)
            {
                this.DeleteItem(item);
            }
            GMSceneManager.SceneMgr.UiScene.materialInfo.Refresh(item.ID.ToString(), this.GetMaterialCount(item.ID));
            if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
            {
                GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
            }
        }

        /// <summary>
        /// Returns a new array of the Card-type entries, built through the shared ReturnList
        /// buffer.
        /// </summary>
        public Item[] GetCard
        {
            get
            {
                this.ReturnList.Clear();
                for (int i = 0; i < this.ItemList.Count; i++)
                {
                    if (this.ItemList[i].TYPE == TYPE.Card)
                    {
                        this.ReturnList.Add(this.ItemList[i]);
                    }
                }
                return this.ReturnList.ToArray();
            }
        }

        /// <summary>
        /// Returns a new array of the Equip-type entries, built the same way as GetCard.
        /// </summary>
        public Item[] GetEquipment
        {
            get
            {
                this.ReturnList.Clear();
                for (int i = 0; i < this.ItemList.Count; i++)
                {
                    if (this.ItemList[i].TYPE == TYPE.Equip)
                    {
                        this.ReturnList.Add(this.ItemList[i]);
                    }
                }
                return this.ReturnList.ToArray();
            }
        }

        /// <summary>
        /// Looks up each Equip entry in the item table and keeps those whose table row has this
        /// job.
        /// </summary>
        public Item[] GetEquipmentAtJob(JOB job)
        {
            this.ReturnList.Clear();
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                if ((this.ItemList[i].TYPE == TYPE.Equip) && (GMDBData.instance._itemLoader.FindItem(this.ItemList[i].ID).job == job))
                {
                    this.ReturnList.Add(this.ItemList[i]);
                }
            }
            return this.ReturnList.ToArray();
        }

        /// <summary>
        /// Keeps Equip entries whose table row has this part, looked up per entry as in
        /// GetEquipmentAtJob.
        /// </summary>
        public Item[] GetEquipmentAtPart(ITEM_PART part)
        {
            this.ReturnList.Clear();
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                if ((this.ItemList[i].TYPE == TYPE.Equip) && (GMDBData.instance._itemLoader.FindItem(this.ItemList[i].ID).part == part))
                {
                    this.ReturnList.Add(this.ItemList[i]);
                }
            }
            return this.ReturnList.ToArray();
        }

        /// <summary>
        /// Keeps Equip entries whose table row matches both part and job; the row is looked up once
        /// for each condition.
        /// </summary>
        public Item[] GetEquipmentAtPartNJob(ITEM_PART part, JOB job)
        {
            this.ReturnList.Clear();
            for (int i = 0; i < this.ItemList.Count; i++)
            {
                if (((this.ItemList[i].TYPE == TYPE.Equip) && (GMDBData.instance._itemLoader.FindItem(this.ItemList[i].ID).part == part)) && (GMDBData.instance._itemLoader.FindItem(this.ItemList[i].ID).job == job))
                {
                    this.ReturnList.Add(this.ItemList[i]);
                }
            }
            return this.ReturnList.ToArray();
        }

        /// <summary>
        /// New array over ItemList; changing the array does not change the inventory, but the Item
        /// objects in it are the live ones.
        /// </summary>
        public Item[] GetItem =>
            this.ItemList.ToArray();

        /// <summary>
        /// Sums COUNT over every stack of this ID, so split stacks report one total; returns 0 when
        /// the ID is absent.
        /// </summary>
        public int GetMaterialCount(int ID)
        {
            int num = 0;
            for (int i = 0; i < this.MaterialList.Count; i++)
            {
                if (this.MaterialList[i].ID == ID)
                {
                    num += this.MaterialList[i].COUNT;
                }
            }
            return num;
        }

        public int GetMaterialCount(string ID)
        {
            int num = 0;
            for (int i = 0; i < this.MaterialList.Count; i++)
            {
                if (this.MaterialList[i].ID.ToString().Equals(ID))
                {
                    num += this.MaterialList[i].COUNT;
                }
            }
            return num;
        }

        public Item[] GetMaterial =>
            this.MaterialList.ToArray();

        /// <summary>
        /// Free item slots; GetItem builds a full array copy just for its Length.
        /// </summary>
        public int ItemEmptySlotCount =>
            (this.ItemMax - this.GetItem.Length);

        /// <summary>
        /// Slot limit checked by AddItem: pages bought times 40.
        /// </summary>
        public int ItemMax =>
            (this.ItemPageBuyCount * InventorySlotMaxCount);

        /// <summary>
        /// Kept only as an encrypted string; each get decrypts it again.
        /// </summary>
        public int ItemPageBuyCount
        {
            get => 
                MyUtil.MyEncrypt.DecryptInt(this._itemPageBuyCount);
            set
            {
                this._itemPageBuyCount = MyUtil.MyEncrypt.Encrypt(value);
            }
        }

        public int MaterialEmptySlotCount =>
            (this.MaterialMax - this.GetMaterial.Length);

        /// <summary>
        /// Slot limit checked by AddMaterial: material pages bought times 40.
        /// </summary>
        public int MaterialMax =>
            (this.MaterialPageBuyCount * InventorySlotMaxCount);

        public int MaterialPageBuyCount
        {
            get => 
                MyUtil.MyEncrypt.DecryptInt(this._materialPageBuyCount);
            set
            {
                this._materialPageBuyCount = MyUtil.MyEncrypt.Encrypt(value);
            }
        }

        /// <summary>
        /// Sorts materials by ascending ID so equal IDs sit together, then merges stacks that share
        /// an ID. Each stack below the cap takes units from later stacks with its ID. When the sum
        /// fits, the later entry is removed and j is stepped back so the entry that moved into that
        /// index is checked too. When it overflows, the first stack is filled to the cap and the
        /// later one keeps the rest. With a cap of 99, stacks 60, 60 and 10 become 99 and 31. Items
        /// are sorted by ID only and are not merged.
        /// </summary>
        public void SortItem()
        {
            // The comparator returns -1, 0 or 1 for a smaller, equal or larger ID, which gives
            // ascending order.
            this.MaterialList.Sort((x, y) => ((x.ID >= y.ID) ? ((x.ID <= y.ID) ? 0 : 1) : -1));
            for (int i = 0; i < this.MaterialList.Count; i++)
            {
                for (int j = i + 1; j < this.MaterialList.Count; j++)
                {
                    if ((this.MaterialList[i].ID == this.MaterialList[j].ID) && (this.MaterialList[i].COUNT < MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT))
                    {
                        int num3 = this.MaterialList[i].COUNT + this.MaterialList[j].COUNT;
                        if (num3 <= MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT)
                        {
                            this.MaterialList[i].COUNT = num3;
                            this.MaterialList.Remove(this.MaterialList[j]);
                            j--;
                        }
                        else
                        {
                            this.MaterialList[i].COUNT = MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT;
                            this.MaterialList[j].COUNT = num3 - MyUtil.GMConst.GMConstData.ITEM_MAX_COUNT;
                        }
                    }
                }
            }
            this.ItemList.Sort((x, y) => ((x.ID >= y.ID) ? ((x.ID <= y.ID) ? 0 : 1) : -1));
        }

        /// <summary>
        /// Takes cnt units of this ID from the last matching stack backwards and removes every
        /// stack it empties. Going backwards means removing index i leaves the lower indices, not
        /// yet visited, in place. Example: stacks 99 and 30 with cnt 50 empty and remove the
        /// 30-stack, leaving 20 to take, then the 99-stack drops to 79. If the stacks hold fewer
        /// than cnt in total, all of them are removed and the shortfall is dropped.
        /// </summary>
        public void UseMaterial(int ID, int cnt = 1)
        {
            int num = cnt;
            for (int i = this.MaterialList.Count - 1; i >= 0; i--)
            {
                if (this.MaterialList[i].ID == ID)
                {
                    if (this.MaterialList[i].COUNT >= num)
                    {
                        this.MaterialList[i].COUNT -= num;
                        if (this.MaterialList[i].COUNT <= 0)
                        {
                            this.MaterialList.Remove(this.MaterialList[i]);
                        }
                        break;
                    }
                    num -= this.MaterialList[i].COUNT;
                    this.MaterialList[i].COUNT = 0;
                    this.MaterialList.Remove(this.MaterialList[i]);
                }
            }
            GMSceneManager.SceneMgr.UiScene.materialInfo.Refresh(ID.ToString(), this.GetMaterialCount(ID));
            if (GMSceneManager.SceneMgr.UiScene._currentUI != null)
            {
                GMSceneManager.SceneMgr.UiScene._currentUI.RefreshUI();
            }
        }
    }
}
