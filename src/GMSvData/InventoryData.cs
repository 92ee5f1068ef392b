/*
 * Saves and restores the player's inventory: equipment, cards, materials, known recipes and two
 * page purchase counts. Save clears SaveData, adds the counts as numbers, and adds each list as
 * its own encrypted JSON string. It then encrypts the whole object and writes the file. Load
 * undoes the same layers, rebuilds items through Inven.AddItem, re-equips items whose EquipTarget
 * names a character, adds materials by ID and count, and re-adds recipes.
 */
using UnityEngine;
using System.Collections.Generic;

using GMSvData;


namespace GMSvData
{
    public class InventoryData : SaveDataBase
    {
        public const string fileName = "itemSvData.txt";

        const string itemKey = "inven_item";
        const string cardKey = "inven_card";
        const string materialKey = "inven_material";
        const string recipeKey = "inven_recipe";



        /// <summary>
        /// Equipment and cards share the ItemSvData class, and material is a third instance; each
        /// is refilled on save and replaced on load.
        /// </summary>
        public ItemSvData item = new ItemSvData();
        public ItemSvData card = new ItemSvData();
        public ItemSvData material = new ItemSvData();
        public RecipeSvData recipe = new RecipeSvData();

        public InventoryData()
        {

        }

        public override void Load()
        {
            string txt = MyUtil.FileIOTextAssets.Read(fileName);
            if( string.IsNullOrEmpty(txt) == true )
            {
                Save();
                return;
            }
            txt = MyUtil.MyEncrypt.Decrypt(txt);
            // The outer object holds the page counts as plain numbers and each list as an
            // encrypted string.
            var json = Boomlagoon.JSON.JSONObject.Parse(txt);
            if (json == null)
                return;

            // Clamped to at least 1, so a stored 0 or negative count loads as 1.
            GMData.Player.Inven.MaterialPageBuyCount = Mathf.Max(1 , (int)json.GetNumber("MaterialPageBuyCount"));
            GMData.Player.Inven.ItemPageBuyCount = Mathf.Max(1, (int)json.GetNumber("ItemPageBuyCount") );

            // Items and cards go through ItemLoad, which restores every saved field; materials go
            // through MaterialLoad, which restores only ID and count.
            ItemLoad(json, itemKey, ref item);
            ItemLoad(json, cardKey, ref card);
            MaterialLoad(json, materialKey);
            RecipeLoad(json);
        }

        public override string Save()
        {
            // Cleared first so the object holds only the keys added below.
            SaveData.Clear();

            SaveData.Add("MaterialPageBuyCount", GMData.Player.Inven.MaterialPageBuyCount);
            SaveData.Add("ItemPageBuyCount", GMData.Player.Inven.ItemPageBuyCount);


            ItemSave(item, itemKey, GMData.Player.Inven.GetEquipment);
            ItemSave(card, cardKey, GMData.Player.Inven.GetCard);


            MaterialSave(materialKey, GMData.Player.Inven.GetMaterial);
            RecipeSave();

            string txt = MyUtil.MyEncrypt.Encrypt(SaveData.ToString());

            MyUtil.FileIOTextAssets.Write(fileName, txt);

            return txt;
        }

        /// <summary>
        /// Copies each live item's fields into a fresh itemSvInfo list in svTarget, then stores the
        /// list as encrypted JSON under key. A null array adds nothing, so that key is missing from
        /// the file and ItemLoad skips it.
        /// </summary>
        public void ItemSave(ItemSvData svTarget, string key , GMData.Item[] itemList )
        {
            if (itemList == null)
                return;

            svTarget.list.Clear();

            
            for (int i = 0; i < itemList.Length; i++)
            {
                itemSvInfo info = new itemSvInfo();

                info.ID = itemList[i].ID;
                info.COUNT = itemList[i].COUNT;
                info.EquipTarget = itemList[i].EquipTarget;
                info.LOCK = itemList[i].LOCK;
                info.TYPE = itemList[i].TYPE;
                info.isNew = itemList[i].isNew;
                info.ImageName = itemList[i].ImageName;

                svTarget.list.Add(info);
            }

            
            SaveData.Add(key, MyUtil.MyEncrypt.Encrypt( JsonUtility.ToJson(svTarget) ));
        }

        /// <summary>
        /// The ref parameter lets the deserialised data replace the caller's field (item or card).
        /// </summary>
        public void ItemLoad(Boomlagoon.JSON.JSONObject loadData, string key,ref ItemSvData svItemData)
        {
            if (loadData == null)
                return;

            if (loadData.ContainsKey(key) == false)
                return;

            string noCompile = loadData.GetString(key);
            if (string.IsNullOrEmpty(noCompile) == true)
                return;
            
            string itemStr = MyUtil.MyEncrypt.Decrypt( noCompile );
            svItemData = JsonUtility.FromJson<ItemSvData>(itemStr);

            if (svItemData == null)
                return;

            for (int i = 0; i < svItemData.list.Count; i++)
            {
                // AddItem creates the inventory entry from the ID; each other stored field is then
                // written onto it, replacing whatever AddItem set.
                GMData.Item loadItem = GMData.Player.Inven.AddItem( svItemData.list[i].ID );

                loadItem.COUNT = svItemData.list[i].COUNT;
                loadItem.EquipTarget = svItemData.list[i].EquipTarget;
                loadItem.LOCK = svItemData.list[i].LOCK;
                loadItem.TYPE = svItemData.list[i].TYPE;
                loadItem.isNew = svItemData.list[i].isNew;
                loadItem.ImageName = svItemData.list[i].ImageName;

                // EquipTarget holds the owning character's ID, and 0 means unequipped. If
                // GetCharacter returns null, the equip step is skipped but EquipTarget keeps its
                // stored value.
                if (loadItem.EquipTarget > 0)
                {
                    GMData.Character owner = GMData.Player.GetCharacter(loadItem.EquipTarget);
                    if(owner != null)
                    {
                        owner.Equip(loadItem , GMDBData.instance._itemLoader.FindItem(loadItem.ID));
                    }
                }

            }

      
        }

        /// <summary>
        /// Same record layout as ItemSave, but it always writes into the material field.
        /// </summary>
        public void MaterialSave(string key, GMData.Item[] itemList)
        {
            if (itemList == null)
                return;

            material.list.Clear();

            for (int i = 0; i < itemList.Length; i++)
            {
                itemSvInfo info = new itemSvInfo();

                info.ID = itemList[i].ID;
                info.COUNT = itemList[i].COUNT;
                info.EquipTarget = itemList[i].EquipTarget;
                info.LOCK = itemList[i].LOCK;
                info.TYPE = itemList[i].TYPE;
                info.isNew = itemList[i].isNew;
                info.ImageName = itemList[i].ImageName;

                material.list.Add(info);
            }

            SaveData.Add(key, MyUtil.MyEncrypt.Encrypt(JsonUtility.ToJson(material)));
        }

        public void MaterialLoad(Boomlagoon.JSON.JSONObject loadData, string key)
        {
            if (loadData.ContainsKey(key) == false)
                return;

            string noCompile = loadData.GetString(key);
            if (string.IsNullOrEmpty(noCompile) == true)
                return;
           
            string itemStr = MyUtil.MyEncrypt.Decrypt(noCompile);
            material = JsonUtility.FromJson<ItemSvData>(itemStr);

            // Only ID and COUNT are applied; LOCK, isNew and the other saved fields are not
            // restored for materials.
            for (int i = 0; i < material.list.Count; i++)
            {
                GMData.Player.Inven.AddMaterial(material.list[i].ID, material.list[i].COUNT);
            }
        }

        /// <summary>
        /// Collects the player's known recipe IDs by walking the normal, special and legend tables
        /// in that order. The stored list therefore follows table order, and an ID found in none of
        /// the tables is not saved. Example: tables [1,2], [5] and [9] with known {9,1} give [1,9].
        /// </summary>
        public void RecipeSave()
        {
            int tempID = 0;

            recipe.reicpeList.Clear();

            for (int i = 0; i < GMDBData.instance._recipeLoader.RecipeDataList_normal.Count; i++)
            {
                tempID = GMDBData.instance._recipeLoader.RecipeDataList_normal[i].ID;
                if (GMData.Player.recipe.Contains(tempID))
                {
                    recipe.reicpeList.Add(tempID);
                }

            }


            for (int i = 0; i < GMDBData.instance._recipeLoader.RecipeDataList_special.Count; i++)
            {
                tempID = GMDBData.instance._recipeLoader.RecipeDataList_special[i].ID;

                if (GMData.Player.recipe.Contains(tempID))
                {
                    recipe.reicpeList.Add(tempID);
                }

            }


            for (int i = 0; i < GMDBData.instance._recipeLoader.RecipeDataList_legend.Count; i++)
            {
                tempID = GMDBData.instance._recipeLoader.RecipeDataList_legend[i].ID;

                if (GMData.Player.recipe.Contains(tempID))
                {
                    recipe.reicpeList.Add(tempID);
                }

            }

            string str = JsonUtility.ToJson(recipe);
            str = MyUtil.MyEncrypt.Encrypt(str);
            SaveData.Add(recipeKey, str);

        }

        /// <summary>
        /// Re-adds each stored ID through recipe.AddItem; an empty entry leaves the player's
        /// recipes unchanged.
        /// </summary>
        public void RecipeLoad(Boomlagoon.JSON.JSONObject jsonObj)
        {
            string str = jsonObj.GetString(recipeKey);

            if (string.IsNullOrEmpty(str))
                return;

            str = MyUtil.MyEncrypt.Decrypt(str);
            recipe = JsonUtility.FromJson<RecipeSvData>(str);

            if (recipe == null)
                return;

            for (int i = 0; i < recipe.reicpeList.Count; i++)
            {
                GMData.Player.recipe.AddItem(recipe.reicpeList[i]);
            }

        }

    }

    [System.Serializable]
    public class itemSvInfo
    {
        public int ID; 
        public int COUNT;
        public int EquipTarget;       
        public bool LOCK;
        public GMData.TYPE TYPE;
        /// <summary>
        /// isNew and ImageName are saved for every list, materials included, though MaterialLoad
        /// does not apply them.
        /// </summary>
        public bool isNew = true;

        public string ImageName = string.Empty;
    }

    [System.Serializable]
    public class ItemSvData
    {
        public List<itemSvInfo> list = new List<itemSvInfo>();
    }
}
