/*
 * Receives Unity IAP store callbacks. On initialization it publishes the controller and extension
 * provider through static fields on IAP. On each purchase it reports the product id to HRUnityIAP,
 * turns the id into an in-game item name and quantity, and hands those to DukeManager along with
 * the receipt and localized price. The failure callbacks take no action.
 */
using UnityEngine.Purchasing;

namespace Allerio {
  public class Listener : IStoreListener {
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
      // Both values are published through IAP's static fields; this class sets them nowhere else.
      IAP.storeController = controller;
      IAP.extensions = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
      // The id is reported here before any mapping, so every purchase is reported, including ids
      // the switch does not list.
      HRUnityIAP.OnComplete(args.purchasedProduct.definition.id);
      string itemName = string.Empty;
      int amount = 0;
      // Coin products put their coin count in both the item name and the amount, so coin2 gives
      // coin_420 and 420; package products give amount 1. An id that is not listed leaves itemName
      // empty and amount 0, and those values are still passed on.
      switch(args.purchasedProduct.definition.id)
      {
        case "com.meldeto.dwarflikegold.coin1":
          itemName = "coin_84";
          amount = 84;
          break;
        case "com.meldeto.dwarflikegold.coin2":
          itemName = "coin_420";
          amount = 420;
          break;
        case "com.meldeto.dwarflikegold.coin3":
          itemName = "coin_1008";
          amount = 1008;
          break;
        case "com.meldeto.dwarflikegold.coin4":
          itemName = "coin_2100";
          amount = 2100;
          break;
        case "com.meldeto.dwarflikegold.coin5":
          itemName = "coin_5460";
          amount = 5460;
          break;
        case "com.meldeto.dwarflikegold.coin6":
          itemName = "coin_11760";
          amount = 11760;
          break;
        case "com.meldeto.dwarflikegold.package_1":
          itemName = "package_beginner";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.package_2":
          itemName = "package_intermediate";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.package_3":
          itemName = "package_expert";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.pre_package_1":
          itemName = "package_premium1";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.pre_package_2":
          itemName = "package_premium2";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.pre_package_3":
          itemName = "package_premium3";
          amount = 1;
          break;
        // The four lg_package ids all grant the same item, package_slimeking.
        case "com.meldeto.dwarflikegold.lg_package_1":
          itemName = "package_slimeking";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.lg_package_2":
          itemName = "package_slimeking";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.lg_package_3":
          itemName = "package_slimeking";
          amount = 1;
          break;
        case "com.meldeto.dwarflikegold.lg_package_4":
          itemName = "package_slimeking";
          amount = 1;
          break;
      }
      // The product id is passed twice, and the store's localized price is converted from decimal
      // to double.
      DukeManager.Instance.OnPurchase(itemName, args.purchasedProduct.receipt, args.purchasedProduct.definition.id, args.purchasedProduct.definition.id, (double)args.purchasedProduct.metadata.localizedPrice, amount);
      // Complete tells Unity IAP that processing is finished, so the transaction is not kept
      // pending.
      return PurchaseProcessingResult.Complete;
    }
  }
}
