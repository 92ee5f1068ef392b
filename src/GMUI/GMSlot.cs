/*
 * Slot views for an NGUI inventory and crafting UI: serializable groups of widget references that
 * show an item, card, material, recipe or crafting placeholder. GMSlotBase owns the panel depth,
 * show and hide, the grade glow, the tier frame and the "new" badge. Each subclass adds its own
 * widgets and calls the base SetUI. GMSlotMake combines the item, material and card views and
 * links inventory items to a crafting slot. It records their counts and sets each item's
 * EquipTarget to the slot number until Close releases the links. Init has to run before use,
 * because it sets the depth and starts the slot hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using MyUtil;
namespace GMUI
{

    [System.Serializable]
    public abstract class GMSlotBase
    {
        public UIPanel panel = null;
        public UISprite tierSprite = null;
        public UISprite newSprite = null;
        public GMSlotGradeEffect gradeEffect = null;

        public void Init(int panelDepth, int sortingOrder)
        {
            // The depth is one above the given value, so the slot draws over a parent at
            // panelDepth. The slot starts hidden with no grade glow.
            SetPanelDepth(panelDepth + 1, sortingOrder);
            Close();
            gradeEffect.Empty();

        }
        public void SetPanelDepth(int depth, int sortingOrder)
        {
            panel.depth = depth;
            panel.sortingOrder = sortingOrder;
        }

        public virtual void Open()
        {
            MyObject.SetGameObjectEnable(panel, true);
        }

        public virtual void Close()
        {
            MyObject.SetGameObjectEnable(panel, false);
        }

        protected virtual void SetUI(bool isNew, int tier, GMData.GRADE grade, GMData.TYPE type)
        {

            // Any grade other than these three leaves the current glow unchanged.
            switch(grade)
            {
                case GMData.GRADE.LEGEND:
                    gradeEffect.SetLegend();
                    break;
                case GMData.GRADE.SPECIAL:
                    gradeEffect.SetSpecial();
                    break;
                case GMData.GRADE.NORMAL:
                    gradeEffect.Empty();
                    break;
            }
     
            // The tier is 1-based, so tier 1 selects index 0.
            tierSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(tier-1);
            if (newSprite != null)
            {
                newSprite.cachedGameObject.SetActive(isNew);
            }
         
        }
    }
    [System.Serializable]
    public class GMSlotItem : GMSlotBase
    {
        public UISprite jobSprite = null;
        public UISprite iconSprite = null;
        public GameObject equip = null;
        public UILabel divisionLabel = null;


        /// <summary>
        /// With an item, the new badge shows once and isNew is then cleared, so later displays show
        /// no badge. The equip marker is set after SetUI(bool, ...), because that call hides it.
        /// </summary>
        public void SetUI(GMData.ItemData itemDB, GMData.Item item)
        {

            if (item != null)
            {
                SetUI(item.isNew, itemDB);
            
                item.isNew = false;

                if (equip != null)
                {
                    equip.SetActive(item.EquipTarget != 0);
                }

            }
            else
            {
                SetUI(false, itemDB);
            }

        }

        public void SetUI(bool isNew, GMData.ItemData itemDB)
        {

            base.SetUI(isNew, itemDB.Tier, itemDB.grade, itemDB.type);

            // jobSprite, iconSprite, divisionLabel and equip are used without null checks, unlike
            // the optional newSprite.
            jobSprite.spriteName = MyUtil.GMConst.GMConstData.GetJobSpriteName(itemDB.job);
            iconSprite.spriteName = itemDB.spriteName;
            divisionLabel.text = MyUtil.GMConst.GMConstData.GetItemDivisiton(itemDB.division);
            equip.SetActive(false);
        }


    }
    [System.Serializable]
    public class GMSlotCard : GMSlotBase
    {

        public UI2DSprite faceSprite = null;
        public GameObject equip = null;
        public UISprite[] skillSlot = new UISprite[4];

        public void SetUI(GMData.ItemData itemDB, GMData.Item item)
        {

            if (item != null)
            {
                SetUI(item.isNew, itemDB);
                item.isNew = false;
                if (equip != null)
                {
                    equip.SetActive(item.EquipTarget != 0);
                }
            }
            else
            {
                SetUI(false, itemDB);
            }

        }

        public void SetUI(bool isNew, GMData.ItemData itemDB)
        {

            // Cards always pass NORMAL, so no grade glow is ever shown on them.
            base.SetUI(isNew, itemDB.Tier, GMData.GRADE.NORMAL, itemDB.type);
            var db = GMDBData.instance._skillCardLoader.FindItem(itemDB.itemID);
            if(db != null)
            {
                // Each skill slot is shown only for a non-empty skill name. db.Skill may have at
                // most skillSlot.Length entries, which is four by default.
                for(int i =0;i<db.Skill.Length;i++)
                {
                    if(!string.IsNullOrEmpty(db.Skill[i]))
                    {
                        skillSlot[i].spriteName = db.Skill[i];
                        skillSlot[i].gameObject.SetActive(true);

                    }
                    else
                    {
                        skillSlot[i].gameObject.SetActive(false);
                    }
                }
                faceSprite.sprite2D = MyUtil.GMConst.GMConstData.GetCharacterFaceSprite(db.CHAR_ID, 0);
            }




            equip.SetActive(false);
        }

    }
    [System.Serializable]
    public class GMSlotMaterial : GMSlotBase
    {
        public UILabel countLabel = null;
        public UISprite iconSprite = null;

        public void SetUI(GMData.ItemData itemDB, GMData.Item item)
        {

            if (item != null)
            {
                SetUI(item.isNew, itemDB);
                // Shows the part of the stack not yet in the smithy slots, for example 10 owned
                // with 3 placed shows 7.
                countLabel.text = (item.COUNT - GMSmithy.GetSlotCount(item)).ToString();
                item.isNew = false;
            }
            else
            {
                SetUI(false, itemDB);
            }

        }


        public void SetUI(bool isNew, GMData.ItemData itemDB)
        {
            base.SetUI(isNew, itemDB.Tier, itemDB.grade, itemDB.type);
            iconSprite.spriteName = itemDB.spriteName;
         
        }

        /// <summary>
        /// Overwrites the count label set by SetUI with the amount placed in the slot.
        /// </summary>
        public void SetSmithySlotUI(GMData.ItemData itemDB, GMData.Item item, int cnt)
        {

            SetUI(itemDB, item);
            countLabel.text = cnt.ToString("n0");

        }

        public void SetCoin(int count)
        {
            var str = count.ToString("n0");
            countLabel.text = str;
            tierSprite.spriteName = str;
        }
    }

    [System.Serializable]
    public class GMMakeRestSlot : GMSlotBase
    {
        public UI2DSprite faceSprite = null;
        public UILabel countLabel = null;
        public UISprite iconSprite = null;

        /// <summary>
        /// The face comes from the skill card table entry for id. The count and icon are hidden.
        /// </summary>
        public void SetCard(int id)
        {
            faceSprite.sprite2D = MyUtil.GMConst.GMConstData.GetCharacterFaceSprite(GMDBData.instance._skillCardLoader.FindItem(id).CHAR_ID, 0);
            faceSprite.gameObject.SetActive(true);

            tierSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierBGSpriteName_C(0);
            countLabel.gameObject.SetActive(false);
            iconSprite.gameObject.SetActive(false);
        }

        public void SetItem(GMData.ItemData db)
        {
            faceSprite.gameObject.SetActive(false);

            countLabel.gameObject.SetActive(true);
            countLabel.text = MyUtil.GMConst.GMConstData.GetItemDivisiton(db.division);

            tierSprite.spriteName = MyUtil.GMConst.GMConstData.GetTierLineSpriteName(db.Tier - 1);
            tierSprite.gameObject.SetActive(true);

            iconSprite.spriteName = db.spriteName;
            iconSprite.gameObject.SetActive(true);
        }

        /// <summary>
        /// Reuses SetItem, then replaces the division text that SetItem wrote with the formatted
        /// count.
        /// </summary>
        public void SetMaterial(GMData.ItemData db, int cnt, GMData.JOB job)
        {
            SetItem(db);

            countLabel.gameObject.SetActive(true);
            countLabel.text = cnt.ToString("n0");

          
        }
    }

    public class GMSlotMake : GMSlotBase
    {
        /// <summary>
        /// One linked inventory stack, with the amount taken from it and the make slot number.
        /// </summary>
        public class LinkItemCount
        {
            public int slotIDX = 0;
            public GMData.Item item = null;
            public int count = 1;

            public LinkItemCount(GMData.Item newItem, int cnt, int slot)
            {
                item = newItem;
                count = cnt;
                slotIDX = slot;
                if(item != null)
                {
                    // Marks the item as held by slot number slot.
                    item.EquipTarget = slot;
                }
            }
        }

        private GMSlotItem itemSlot = null;
        private GMSlotMaterial materialSlot = null;
        private GMSlotCard cardSlot = null;
        
        // 아이템 하나일 때 맞춰주기 위해..
        private GMData.Item linkOneitem = null;

        /// <summary>
        /// Linked material stacks. SetMaterial keeps all of them at one item ID.
        /// </summary>
        private List<LinkItemCount> linkItem = new List<LinkItemCount>();

        /// <summary>
        /// Returns the count of the first entry equal to item, or 0 when there is none.
        /// </summary>
        public int GetItemCount(GMData.Item item)
        {
            var cnt = linkItem.Find((x) =>
            {
                return x.item.Equals(item);
            });
            if(cnt != null)
            {
                return cnt.count;
            }
            return 0;
        }


        /// <summary>
        /// Material links take precedence over the single item. An empty slot returns 0.
        /// </summary>
        public int SlotItemID
        {
            get
            {
                if(linkItem.Count >0)
                    return linkItem[0].item.ID;
                if (linkOneitem != null)
                {   // 아이템이 하나면 착용 슬롯에서 id가져옴
                    return linkOneitem.ID;
                }
                return 0;
            }
        }

        /// <summary>
        /// Adds one makePrice per linked entry without using its count. For example, two stacks of
        /// the same material give 2 × makePrice.
        /// </summary>
        public int GetItemMakePrice()
        {
            int sum = 0;
            for(int i =0;i<linkItem.Count;i++)
            {
                if(linkItem[i].item != null)
                {
                    var itemDB = GMDBData.instance._itemLoader.FindItem(linkItem[i].item.ID);
                    sum += itemDB.makePrice;
                }
            }
            return sum;
        }

        /// <summary>
        /// For example, links of 2 and 3 give 5.
        /// </summary>
        public int GetItemTotalCount
        {
            get
            {
                int cnt = 0;
                for (int i = 0; i < linkItem.Count; i++)
                {
                    cnt += linkItem[i].count;
                }
                return cnt;
            }
        }

        public void SetSlot(GMSlotItem item, GMSlotMaterial material, GMSlotCard card)
        {
            this.itemSlot = item;
            this.materialSlot = material;
            this.cardSlot = card;
        }

        public void SetItem(GMData.ItemData db, GMData.Item item)
        {
            if (itemSlot != null)
            {
                // The single item is linked only when an item view exists.
                linkOneitem = item;
                itemSlot.SetUI(db, item);
                itemSlot.Open();
            }
        }

        /// <summary>
        /// The same item ID adds to the entry with that item and slot, or adds a new entry. A
        /// different ID drops all earlier links first. For example, adding 2 then 3 of the same
        /// stack gives one entry of 5, and the label shows the total.
        /// </summary>
        public void SetMaterial(GMData.ItemData db, GMData.Item item, int cnt, int slot)
        {
            LinkItemCount linkItemCnt = null;

            if (materialSlot != null)
            {
                materialSlot.Open();

                if (linkItem.Count > 0)
                {
                    if (linkItem[0].item.ID == item.ID)
                    {
                        linkItemCnt = linkItem.Find((x) =>
                        {
                            return x.item.Equals(item) && x.slotIDX == slot;
                        });
                        if (linkItemCnt == null)
                        {
                            linkItemCnt = new LinkItemCount(item, cnt, slot);
                            linkItem.Add(linkItemCnt);
                        }
                        else
                        {
                            linkItemCnt.count += cnt;
                        }
                    }
                    else
                    {
                        linkItem.Clear();
                        linkItemCnt = new LinkItemCount(item, cnt, slot);
                        linkItem.Add(linkItemCnt);
                    }
                }
                else
                {
                    linkItemCnt = new LinkItemCount(item, cnt, slot);
                    linkItem.Add(linkItemCnt);
                }

                materialSlot.SetSmithySlotUI(db, item, GetItemTotalCount);
            }
        }

        /// <summary>
        /// Removes every linked stack amount and the single item from the player inventory.
        /// </summary>
        public void DeleteItem()
        {
            for (int i = 0; i < linkItem.Count; i++)
            {
                GMData.Player.Inven.DeleteItem(linkItem[i].item, linkItem[i].count);
            }
            if(linkOneitem != null)
            {
                GMData.Player.Inven.DeleteItem(linkOneitem);
            }
        }

        /// <summary>
        /// Clears all links, gives the single item EquipTarget 0 and hides every sub-view.
        /// </summary>
        public override void Close()
        {
            base.Close();
            linkItem.Clear();
            if(linkOneitem != null)
            {
                linkOneitem.EquipTarget = 0;
            }
            linkOneitem = null;
            if (itemSlot != null)
            {
                itemSlot.Close();
            }
            if(cardSlot != null)
            {
                cardSlot.Close();
            }
            if (materialSlot != null)
            {
                materialSlot.Close();
            }
        }
    }


    [System.Serializable]
    public class GMSlotRecipeItem : GMSlotBase
    {
        public UILabel countLabel = null;
        public UISprite iconSprite = null;
        public UISprite recipeSprite = null;
        public UISprite job = null;
    

        private GMData.GMRecipeData _recipe = null;
        public GMData.GMRecipeData recipe
        {
            get { return _recipe; }
            set { _recipe = value; }
        }

        /// <summary>
        /// The tier frame uses NORMAL and Equip. The icon and job only update when the item table
        /// has recipeData.ID, but the recipe is stored either way.
        /// </summary>
        public void SetUI(GMData.GMRecipeData recipeData)
        {
            base.SetUI(false, recipeData.Tier, GMData.GRADE.NORMAL, GMData.TYPE.Equip);

            var itemDB = GMDBData.instance._itemLoader.FindItem(recipeData.ID);
            if (itemDB != null)
            {
                iconSprite.spriteName = recipeData.imageName;
                recipeSprite.spriteName = itemDB.spriteName;

                // NONE and ALL hide the job icon.
                if(recipeData.job == GMData.JOB.NONE || recipeData.job == GMData.JOB.ALL)
                {
                    job.gameObject.SetActive(false);
                }
                else
                {
                    job.spriteName = MyUtil.GMConst.GMConstData.GetJobSpriteName(recipeData.job);
                    job.gameObject.SetActive(true);               
                }

            }

            recipe = recipeData;
        }

        public override void Close()
        {
            base.Close();
            recipe = null;
        }
    }

    /// <summary>
    /// Toggles two glow objects so that at most one of them is active.
    /// </summary>
    [System.Serializable]
    public class GMSlotGradeEffect
    {
        public GameObject legendEffect = null;
        public GameObject specialEffect = null;

        public void Empty()
        {
            MyObject.SetGameObjectEnable(legendEffect, false);
            MyObject.SetGameObjectEnable(specialEffect, false);
        }

        public void SetSpecial()
        {
            MyObject.SetGameObjectEnable(legendEffect, false);
            MyObject.SetGameObjectEnable(specialEffect, true);
        }

        public void SetLegend()
        {
            MyObject.SetGameObjectEnable(legendEffect, true);
            MyObject.SetGameObjectEnable(specialEffect, false);
        }
    }

}
