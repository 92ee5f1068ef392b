/*
 * Shows a skill card shop entry where the player picks either a single card or a pack of ten and
 * sees the dragon price for that pick. SetData resets every pack view, shows the one matching the
 * shop entry name and its description; the buy button stays hidden until Clk_SelectCard runs. Each
 * selection stores the count, redraws the price and copies the selected shop data, count and unit
 * price into the shop UI. OK and NO callbacks come from GMYesNoPopup through the base SetData.
 */
using GMData;
using System;

namespace Popup
{
    public class GMShopCardPopup : GMYesNoPopup
    {
        public GMShopItemSlot shopItemSlot;
        public LocalChange textLabel;
        public UnityEngine.GameObject buyButton;
        public LocalChange dragonPrice;

        public SkillPac SkillPac1;
        public SkillPac SkillPac2;
        public SkillPac SkillPac3;
        public SkillPac SkillPac4;
        public SkillPac SkillPac5;
        public SkillPac SkillPac6;

        private ShopItemData data;
        private SkillPac selectedSkillPac;
        /// <summary>
        /// Kept out of Unity serialization; becomes 1 or 10 on a selection and is read by SetPrice.
        /// </summary>
        [NonSerialized]
        public int selectedCnt;

        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);

            data = t as ShopItemData;

            // Today's entries are drawn with the skill book division; this writes into the slot
            // object carried by the data.
            if (data.isToday)
            {
                data.shopItemSlot._division = SHOP_DIVISION.SKILL_BOOK;
            }

            shopItemSlot.SetShopSlot(data.shopItemSlot._shopData, data.shopItemSlot._division, false, true);

            // Init runs before the switch so a reused popup never shows two packs or a leftover
            // selection highlight.
            Init();
            if (data.shopData != null)
            {
                switch (data.shopData.Name)
                {
                    case "UI_SHOP_SKILL1":
                        SkillPac1.obj.SetActive(true);
                        selectedSkillPac = SkillPac1;
                        break;
                    case "UI_SHOP_SKILL2":
                        SkillPac2.obj.SetActive(true);
                        selectedSkillPac = SkillPac2;
                        break;
                    case "UI_SHOP_SKILL3":
                        SkillPac3.obj.SetActive(true);
                        selectedSkillPac = SkillPac3;
                        break;
                    case "UI_SHOP_SKILL4":
                        SkillPac4.obj.SetActive(true);
                        selectedSkillPac = SkillPac4;
                        break;
                    case "UI_SHOP_SKILL5":
                        SkillPac5.obj.SetActive(true);
                        selectedSkillPac = SkillPac5;
                        break;
                    case "UI_SHOP_SKILL6":
                        SkillPac6.obj.SetActive(true);
                        selectedSkillPac = SkillPac6;
                        break;
                }
                textLabel.SetID(data.shopData.desc, LocalChange.LocalTarget.UI);
            }
        }

        private void Init()
        {
            SkillPac1.obj.SetActive(false);
            SkillPac1.cardSelected.enabled = false;
            SkillPac1.cardPacSelected.enabled = false;
            SkillPac2.obj.SetActive(false);
            SkillPac2.cardSelected.enabled = false;
            SkillPac2.cardPacSelected.enabled = false;
            SkillPac3.obj.SetActive(false);
            SkillPac3.cardSelected.enabled = false;
            SkillPac3.cardPacSelected.enabled = false;
            SkillPac4.obj.SetActive(false);
            SkillPac4.cardSelected.enabled = false;
            SkillPac4.cardPacSelected.enabled = false;
            SkillPac5.obj.SetActive(false);
            SkillPac5.cardSelected.enabled = false;
            SkillPac5.cardPacSelected.enabled = false;
            SkillPac6.obj.SetActive(false);
            SkillPac6.cardSelected.enabled = false;
            SkillPac6.cardPacSelected.enabled = false;
            buyButton.SetActive(false);
        }

        private void SetPrice(ShopData data, bool isToday)
        {
            if (data != null)
            {
                if (data.DRAGON > 0)
                {
                    buyButton.SetActive(true);
                    dragonPrice.gameObject.SetActive(true);
                    if (isToday)
                    {
                        // Multiplication comes before the halving in integer math: 15 × 1 / 2
                        // gives 7 and 15 × 10 / 2 gives 75, then the #,### format adds group
                        // separators.
                        dragonPrice.SetID(string.Format("{0:#,###}", data.DRAGON * selectedCnt / 2), LocalChange.LocalTarget.UI);
                    }
                    else
                    {
                        dragonPrice.SetID(string.Format("{0:#,###}", data.DRAGON * selectedCnt), LocalChange.LocalTarget.UI);
                    }
                }
            }
        }

        public void Clk_SelectCard(string objName)
        {
            if (objName == "SkillCard")
            {
                // Only the chosen frame is highlighted, and the count follows the pick.
                selectedSkillPac.cardSelected.enabled = true;
                selectedSkillPac.cardPacSelected.enabled = false;
                selectedCnt = 1;
                SetPrice(data.shopData, data.isToday);
            }
            else if (objName == "SkillCardPac")
            {
                selectedSkillPac.cardSelected.enabled = false;
                selectedSkillPac.cardPacSelected.enabled = true;
                selectedCnt = 10;
                SetPrice(data.shopData, data.isToday);
            }

            // These lines run for any objName, so the shop UI receives the current data.shopData
            // and selectedCnt, with the undiscounted DRAGON as the per-item price.
            var shop = GMSceneManager.SceneMgr.UiScene.GetShopUI;
            shop._selectedShopData = data.shopData;
            shop._selectedCnt = selectedCnt;
            shop._selectedPerPrice = data.shopData.DRAGON;
        }
    }

    /// <summary>
    /// Inspector group for one pack: its panel plus the highlight sprites for the single-card and
    /// ten-card picks.
    /// </summary>
    [System.Serializable]
    public class SkillPac
    {
        public UnityEngine.GameObject obj;
        public UISprite cardSelected;
        public UISprite cardPacSelected;
    }
}
