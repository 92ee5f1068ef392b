using UnityEngine.Purchasing;

namespace Allerio {
  /// <summary>
  /// The store handles Listener receives once the store is initialised.
  /// </summary>
  public static class IAP {
    public static IStoreController storeController;
    public static IExtensionProvider extensions;
  }
}
