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
    }
  }
}
