/*
 * Shows a shop purchase confirmation: the slot preview, at most one of twelve fixed artwork panels
 * picked by the entry name, the description and a price. Dragon prices come from ShopData.DRAGON,
 * halved for today's entries; entries without a dragon price show a cash price looked up in the
 * payment connector's package table by a SKU that GetSku maps from the shop type. ShopItemData is
 * the payload, also used by GMShopCardPopup, and inherits the OK and NO callbacks that
 * GMYesNoPopup runs.
 */
using GMData;
using System.Collections.Generic;

namespace Popup
{
    /// <summary>
    /// isToday selects the halved dragon price in both shop popups.
    /// </summary>
    public class ShopItemData : YesOrNoData
    {
        public GMShopItemSlot shopItemSlot;
        public ShopData shopData;
        public bool isToday;
    }

    public class GMShopItemPopup : GMYesNoPopup
    {
        public GMShopItemSlot shopItemSlot;
        public LocalChange textLabel;
        public LocalChange dragonPrice;
        public UILabel cashPrice;
        public UnityEngine.GameObject package1;
        public UnityEngine.GameObject package2;
        public UnityEngine.GameObject package3;
        public UnityEngine.GameObject premium1;
        public UnityEngine.GameObject premium2;
        public UnityEngine.GameObject premium3;
        public UnityEngine.GameObject mine1;
        public UnityEngine.GameObject mine2;
        public UnityEngine.GameObject mine3;
        public UnityEngine.GameObject jewel1;
        public UnityEngine.GameObject jewel2;
        public UnityEngine.GameObject jewel3;

        private ShopItemData data;
        private static Dictionary<string, int> pm;

        /// <summary>
        /// base.SetData keeps the OK and NO callbacks; the cast below keeps the shop fields.
        /// </summary>
        public override void SetData<T>(T t)
        {
            base.SetData<T>(t);

            data = t as ShopItemData;

            // The slot preview uses the slot's own shop data and division, not data.shopData.
            shopItemSlot.SetShopSlot(data.shopItemSlot._shopData, data.shopItemSlot._division, false, true);

            // All panels are hidden first; a name outside the switch leaves none of them shown.
            Init();
            if (data.shopData != null)
            {
                switch (data.shopData.Name)
                {
                    case "UI_SHOP_PACKAGE1":
                        package1.SetActive(true);
                        break;
                    case "UI_SHOP_PACKAGE2":
                        package2.SetActive(true);
                        break;
                    case "UI_SHOP_PACKAGE3":
                        package3.SetActive(true);
                        break;
                    case "UI_SHOP_PREMIUM1":
                        premium1.SetActive(true);
                        break;
                    case "UI_SHOP_PREMIUM2":
                        premium2.SetActive(true);
                        break;
                    case "UI_SHOP_PREMIUM3":
                        premium3.SetActive(true);
                        break;
                    case "UI_SHOP_MINE1":
                        mine1.SetActive(true);
                        break;
                    case "UI_SHOP_MINE2":
                        mine2.SetActive(true);
                        break;
                    case "UI_SHOP_MINE3":
                        mine3.SetActive(true);
                        break;
                    case "UI_SHOP_JEWEL1":
                        jewel1.SetActive(true);
                        break;
                    case "UI_SHOP_JEWEL2":
                        jewel2.SetActive(true);
                        break;
                    case "UI_SHOP_JEWEL3":
                        jewel3.SetActive(true);
                        break;
                }
                textLabel.SetID(data.shopData.desc, LocalChange.LocalTarget.UI);
                // Price is set only with non-null shopData, after the panel and text.
                SetPrice(data.shopData, data.isToday);
            }
        }


        /// <summary>
        /// Resets all twelve panels to hidden so a reused popup starts blank.
        /// </summary>
        private void Init()
        {
            package1.SetActive(false);
            package2.SetActive(false);
            package3.SetActive(false);
            premium1.SetActive(false);
            premium2.SetActive(false);
            premium3.SetActive(false);
            mine1.SetActive(false);
            mine2.SetActive(false);
            mine3.SetActive(false);
            jewel1.SetActive(false);
            jewel2.SetActive(false);
            jewel3.SetActive(false);
        }

        /// <summary>
        /// Only the six DRAGON, three PACKAGE and three PREMIUM types have a SKU; any other type
        /// returns string.Empty.
        /// </summary>
        private string GetSku(SHOP_TYPE _shoptype)
        {
            switch (_shoptype)
            {
                case SHOP_TYPE.DRAGON_1:
                    return "com.meldeto.dwarflikegold.coin1";
                case SHOP_TYPE.DRAGON_2:
                    return "com.meldeto.dwarflikegold.coin2";
                case SHOP_TYPE.DRAGON_3:
                    return "com.meldeto.dwarflikegold.coin3";
                case SHOP_TYPE.DRAGON_4:
                    return "com.meldeto.dwarflikegold.coin4";
                case SHOP_TYPE.DRAGON_5:
                    return "com.meldeto.dwarflikegold.coin5";
                case SHOP_TYPE.DRAGON_6:
                    return "com.meldeto.dwarflikegold.coin6";

                case SHOP_TYPE.PACKAGE_1:
                    return "com.meldeto.dwarflikegold.package_1";
                case SHOP_TYPE.PACKAGE_2:
                    return "com.meldeto.dwarflikegold.package_2";
                case SHOP_TYPE.PACKAGE_3:
                    return "com.meldeto.dwarflikegold.package_3";

                case SHOP_TYPE.PREMIUM_1:
                    return "com.meldeto.dwarflikegold.pre_package_1";
                case SHOP_TYPE.PREMIUM_2:
                    return "com.meldeto.dwarflikegold.pre_package_2";
                case SHOP_TYPE.PREMIUM_3:
                    return "com.meldeto.dwarflikegold.pre_package_3";

                default:
                    return string.Empty;
            }
        }

        private void SetPrice(ShopData data, bool isToday)
        {
            if (data != null)
            {
                // A positive DRAGON means a dragon price; zero or less switches the popup to the
                // cash label.
                if (data.DRAGON > 0)
                {
                    dragonPrice.gameObject.SetActive(true);
                    cashPrice.gameObject.SetActive(false);
                    if (isToday)
                    {
                        // Integer halving for today's entries: 3001 becomes 1500, shown as 1,500
                        // by the #,### format.
                        dragonPrice.SetID(string.Format("{0:#,###}", data.DRAGON / 2), LocalChange.LocalTarget.UI);
                    }
                    else
                    {
                        dragonPrice.SetID(string.Format("{0:#,###}", data.DRAGON), LocalChange.LocalTarget.UI);
                    }
                }
                else
                {
                    dragonPrice.gameObject.SetActive(false);
                    cashPrice.gameObject.SetActive(true);
                    
                    // The SKU keys the connector's vc_packages_ table, and that package's price_
                    // is shown with a fixed currency suffix.
                    string sku = GetSku(data.shopType);
                    cashPrice.text = Belbevio.XsollaConnector.Instance.vc_packages_[sku].price_.ToString() + " 元";
                }
            }
        }
    }
}
