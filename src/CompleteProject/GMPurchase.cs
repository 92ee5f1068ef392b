using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class GMPurchase : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Both references are static, so they outlive this component and are shared by every
        /// GMPurchase instance; a later instance finds them set and skips initialization.
        /// </summary>
        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

        public static string kProductIDConsumable = "consumable";
        public static string kProductIDNonConsumable = "nonconsumable";
        public static string kProductIDSubscription = "subscription";
        /// <summary>
        /// These values serve as builder IDs, purchase IDs and ProcessPurchase keys, and the keys
        /// are compared ordinally, so case must match exactly. They are public and writable, so a
        /// change must happen before InitializePurchasing.
        /// </summary>
        public static string dragon1Consumable = "dragon.1";
        public static string dragon2Consumable = "dragon.2";
        public static string dragon3Consumable = "dragon.3";
        public static string dragon4Consumable = "dragon.4";
        public static string dragon5Consumable = "dragon.5";
        public static string dragon6Consumable = "dragon.6";

        public static string package1Consumable = "package.1";
        public static string package2Consumable = "package.2";
        public static string package3Consumable = "package.3";
        public static string premium1Consumable = "premium.1";
        public static string premium2Consumable = "premium.2";
        public static string premium3Consumable = "premium.3";


        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "com.haeryestudio.GoldMine";

        /// <summary>
        /// This receives every dragon, package and premium grant from ProcessPurchase. It must be
        /// assigned on the instance that initialized purchasing, because that instance is the
        /// listener.
        /// </summary>
        public GMShop shopUI;

        /// <summary>
        /// Start runs once per instance, so a failed initialization is not retried here;
        /// InitializePurchasing must be called again.
        /// </summary>
        void Start()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Only IDs registered here can be bought, because WithID in BuyProductID looks them up
            // among these products. Each one also needs a matching branch in ProcessPurchase to be
            // handed to shopUI.
            builder.AddProduct(dragon1Consumable, ProductType.Consumable);
            builder.AddProduct(dragon2Consumable, ProductType.Consumable);
            builder.AddProduct(dragon3Consumable, ProductType.Consumable);
            builder.AddProduct(dragon4Consumable, ProductType.Consumable);
            builder.AddProduct(dragon5Consumable, ProductType.Consumable);
            builder.AddProduct(dragon6Consumable, ProductType.Consumable);
            builder.AddProduct(package1Consumable, ProductType.Consumable);
            builder.AddProduct(package2Consumable, ProductType.Consumable);
            builder.AddProduct(package3Consumable, ProductType.Consumable);
            builder.AddProduct(premium1Consumable, ProductType.Consumable);
            builder.AddProduct(premium2Consumable, ProductType.Consumable);
            builder.AddProduct(premium3Consumable, ProductType.Consumable);

            //Test
            builder.AddProduct(kProductIDConsumable, ProductType.Consumable);
            builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);
            // The general ID is used everywhere in this class. The IDs map only tells each store
            // which product ID it uses for the subscription.
            builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs()
            {
                { kProductNameAppleSubscription, AppleAppStore.Name},
                { kProductNameGooglePlaySubscription,   GooglePlay.Name },
            });

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        // 초기화가 완료되었는지 확인후 초기화 되어있지 않으면 해야할 일
        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyConsumable()
        {
            // Buy the consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable);
        }

        public void BuyGMProductDragon1()
        {
            BuyProductID(dragon1Consumable);
        }
        public void BuyGMProductDragon2()
        {
            BuyProductID(dragon2Consumable);
        }
        public void BuyGMProductDragon3()
        {
            BuyProductID(dragon3Consumable);
        }
        public void BuyGMProductDragon4()
        {
            BuyProductID(dragon4Consumable);
        }
        public void BuyGMProductDragon5()
        {
            BuyProductID(dragon5Consumable);
        }
        public void BuyGMProductDragon6()
        {
            BuyProductID(dragon6Consumable);
        }

        public void BuyGMProductPackage1()
        {
            BuyProductID(package1Consumable);
        }
        public void BuyGMProductPackage2()
        {
            BuyProductID(package2Consumable);
        }
        public void BuyGMProductPackage3()
        {
            BuyProductID(package3Consumable);
        }
        public void BuyGMProductPremium1()
        {
            BuyProductID(premium1Consumable);
        }
        public void BuyGMProductPremium2()
        {
            BuyProductID(premium2Consumable);
        }
        public void BuyGMProductPremium3()
        {
            BuyProductID(premium3Consumable);
        }



        public void BuyNonConsumable()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDNonConsumable);
        }


        public void BuySubscription()
        {
            // Buy the subscription product using its the general identifier. Expect a response either 
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            // Notice how we use the general product identifier in spite of this ID being mapped to
            // custom store-specific identifiers above.
            BuyProductID(kProductIDSubscription);
        }

        /// <summary>
        /// This silently does nothing when purchasing is not initialized, the ID was never added to
        /// the builder, or the store marks the product unavailable. OnPurchaseFailed is not raised
        /// in those cases.
        /// </summary>
        void BuyProductID(string productId)
        {
            // Purchasing must be initialized before anything can be bought.
            if (IsInitialized())
            {
                // Find the product among the products known to the store controller.
                Product product = m_StoreController.products.WithID(productId);

                // Only start a purchase for a product that exists and can be sold on this store.
                if ((product != null) && product.availableToPurchase)
                {
                    // This only starts the purchase. The outcome arrives later through
                    // ProcessPurchase or OnPurchaseFailed on the listener passed to
                    // UnityPurchasing.Initialize.
                    m_StoreController.InitiatePurchase(product);
                }
            }
        }

        // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
        // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... stop restoring. Consider either waiting longer, or retrying initialization.
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
            }
        }


        // 초기화 완료
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        /// <summary>
        /// Both references stay null after a failure, so IsInitialized stays false and every Buy
        /// method does nothing until initialization succeeds.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        }

        /// <summary>
        /// Every branch falls through to Complete, including IDs that match nothing, so the store
        /// closes every transaction once this returns. Any grant must happen synchronously before
        /// that return.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // consumable
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
            }
            // non-consumable
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
            }
            // subscription
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {
            }
            else if (String.Equals(args.purchasedProduct.definition.id, dragon1Consumable, StringComparison.Ordinal))
            {
                // The product ID itself is passed on, so shopUI decides what the ID grants.
                shopUI.Purchase_Dragon_Process(dragon1Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, dragon2Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Dragon_Process(dragon2Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, dragon3Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Dragon_Process(dragon3Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, dragon4Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Dragon_Process(dragon4Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, dragon5Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Dragon_Process(dragon5Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, dragon6Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Dragon_Process(dragon6Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, package1Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Package_Process(package1Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, package2Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Package_Process(package2Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, package3Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Package_Process(package3Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, premium1Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Premium_Process(premium1Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, premium2Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Premium_Process(premium2Consumable);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, premium3Consumable, StringComparison.Ordinal))
            {
                shopUI.Purchase_Premium_Process(premium3Consumable);
            }
            // Complete tells Unity Purchasing the product was delivered. For a consumable, the
            // transaction is not offered to ProcessPurchase again after this.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
        }
    }
}
