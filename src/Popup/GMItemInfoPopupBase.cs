/*
 * Shared base for item detail popups. SetData takes an Item, looks up its DB record and fills the
 * name, tier, icon, tier sprites, grade text and grade effect, then calls the SetPopup hook so the
 * subclass can fill its own fields. item and itemDB stay set for the subclasses' click handlers.
 */
using GMData;
using MyUtil;
using MyUtil.GMConst;
using UnityEngine;

namespace Popup
{
    public class GMItemInfoPopupBase : GMPopupBase
    {
        protected GMData.Item item;
        protected ItemData itemDB;

        public LocalChange itemName;
        public LocalChange itemTier;
        public LocalChange itemDivision;

        public UISprite saleLockSprite;
        public LocalChange saleLockLabel;

        public UISprite iconSprite;

        public UISprite tierLineSprite;
        public UISprite tierBGSprite;

        public GameObject[] gradeEffect = new GameObject[2];

        public override void SetData<T>(T t)
        {
            // If the data is not an Item, or its ID is not in the DB, all filling and SetPopup are
            // skipped, and itemDB keeps any earlier record.
            item = t as Item;
            if(item != null)
            {
                itemDB = GMDBData.instance._itemLoader.FindItem(item.ID);
                if (itemDB != null)
                {
                    itemName.SetID(itemDB.itemLocalID, LocalChange.LocalTarget.ITEM);
                    itemName.label.color = GMConstData.TierLabelColor(itemDB.Tier);
                    itemTier.Mix(new string[] { itemDB.Tier.ToString() });
                    itemTier.label.color = GMConstData.TierLabelColor(itemDB.Tier);
                    iconSprite.spriteName = itemDB.spriteName;
                    // Tier starts at 1 but the sprite lookups take indexes starting at 0, so tier
                    // 3 uses index 2.
                    tierLineSprite.spriteName = GMConstData.GetTierLineSpriteName(itemDB.Tier - 1);
                    tierBGSprite.spriteName = GMConstData.GetTierBGSpriteName_M(itemDB.Tier - 1);

                    itemDivision.SetID(GMConstData.GradeLocalID(itemDB.grade), LocalChange.LocalTarget.UI);
                    // Both effects are cleared first, so a popup reused for a NORMAL item shows
                    // neither.
                    gradeEffect[0].SetActive(false);
                    gradeEffect[1].SetActive(false);
                    switch (itemDB.grade)
                    {
                        case GRADE.NORMAL: break;
                        case GRADE.SPECIAL:
                            gradeEffect[0].SetActive(true);
                            break;
                        case GRADE.LEGEND:
                            gradeEffect[1].SetActive(true);
                            break;
                    }

                    SetPopup();
                }
            }
        }

        public override void Close()
        {
            // The inventory is refreshed on every close, so changes made in the popup appear.
            GMInventory.RefreshInventory();
            gameObject.SetActive(false);
        }

        public override void Open()
        {
            gameObject.SetActive(true);
        }

        public void Clk_Close()
        {
            Manager.Close();
        }

        protected virtual void SetPopup()
        {
        }
    }
}
