using UnityEngine.Purchasing;

namespace Allerio {
  /// <summary>
  /// Store front of the shop: the first purchase initialises the store with Listener and the
  /// products the shop sells; a completed purchase is granted through GMShop.
  /// </summary>
  public static class HRUnityIAP {
    const string prefix = "com.meldeto.dwarflikegold.";

    static readonly string[] products = {
      "coin1", "coin2", "coin3", "coin4", "coin5", "coin6",
      "package_1", "package_2", "package_3",
      "pre_package_1", "pre_package_2", "pre_package_3",
      "lg_package_1", "lg_package_2", "lg_package_3", "lg_package_4",
    };

    static void Initialize() {
      ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
      for (int i = 0; i < products.Length; i++)
        builder.AddProduct(prefix + products[i], ProductType.Consumable);
      UnityPurchasing.Initialize(new Listener(), builder);
    }

    public static void OnBuyProductID(string sku) {
      if (IAP.storeController == null)
        Initialize();
      // The store answers through Listener; until it is initialised nothing is bought.
      if (IAP.storeController == null)
        return;

      Product product = IAP.storeController.products.WithID(sku);
      if (product != null && product.availableToPurchase)
        IAP.storeController.InitiatePurchase(product);
    }

    /// <summary>
    /// Grants a paid product to the item the shop has selected.
    /// </summary>
    public static void OnComplete(string productId) {
      GMShop shop = GMSceneManager.SceneMgr.UiScene.GetShopUI;
      if (productId.StartsWith(prefix + "coin"))
        shop.Purchase_Dragon_Process(productId);
      else if (productId.StartsWith(prefix + "package_"))
        shop.Purchase_Package_Process(productId);
      else if (productId.StartsWith(prefix + "pre_package_"))
        shop.Purchase_Premium_Process(productId);
      else if (productId.StartsWith(prefix + "lg_package_"))
        GrantLegend(productId[productId.Length - 1] - '1');
    }

    /// <summary>
    /// Legend pack N (1..4) belongs to the worker, warrior, chef and thief slot in that order.
    /// </summary>
    static void GrantLegend(int tier) {
      Popup.TakeItemData[] items = new[] { GMLegendItemSlot.WorkerData, GMLegendItemSlot.WarriorData, GMLegendItemSlot.ChefData, GMLegendItemSlot.ThiefData }[tier];
      GMData.ShopItem_Package[] counts = { GMData.Player.shop.Legend2Tier1, GMData.Player.shop.Legend2Tier2, GMData.Player.shop.Legend2Tier3, GMData.Player.shop.Legend2Tier4 };
      for (int i = 0; i < items.Length; i++)
        GMData.Player.TakeItem(items[i].ID, items[i].Cnt);
      counts[tier].BuyComplete();
      for (int i = 0; i < GMLegendItemSlot.LegendListSlot.Count; i++)
        GMLegendItemSlot.LegendListSlot[i].Refresh();
      Popup.GMTakeItemPopup.takeItemArray = items;
      Popup.Manager.Open(Popup.POPUP_TYPE.ITEM_TAKE);
      GMSvData.UserSaveData.Save();
    }
  }
}
