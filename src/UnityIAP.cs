using UnityEngine;
using UnityEngine.Purchasing;

using lanvarex.ui;

namespace lanvarex
{
    /// <summary>
    /// Store listener for the real-money products: registers the no-ads product with the store,
    /// starts purchases, and hands each paid receipt to IAPManager.ValidateReceipt, which grants the
    /// item through PlayFab. The login sequence waits on SetPurchaseStatus after SetPurchases.
    /// </summary>
    public class UnityIAP : IStoreListener
    {
        /// <summary>
        /// The product id the game buys with; the catalog item of the same id is looked up first.
        /// </summary>
        public const string kNoAdsNonConsumable = "noads";
        public const string kNoAdsAppleNonConsumable = "noads.apple";
        public const string kNoAdsGoogleNonConsumable = "noads.google";

        /// <summary>
        /// Pending while SetPurchases waits for the store to initialise; Success or Failed after.
        /// </summary>
        public static Status SetPurchaseStatus;

        private static UnityIAP instance;
        private static bool setPurchasesWaiting;

        private IAPManager iapManager;
        private UIManager uiManager;
        private IStoreController storeController;
        private IExtensionProvider storeExtensions;
        private bool initializeFailed;

        public UnityIAP(IAPManager iapmanager, UIManager uimanager)
        {
            iapManager = iapmanager;
            uiManager = uimanager;
            instance = this;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(kNoAdsNonConsumable, ProductType.NonConsumable, new IDs
            {
                { kNoAdsAppleNonConsumable, AppleAppStore.Name },
                { kNoAdsGoogleNonConsumable, GooglePlay.Name }
            });
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Tells the UI about purchases the store holds a receipt for. Before the store has
        /// answered, the status stays Pending and the check runs once it does.
        /// </summary>
        public static void SetPurchases()
        {
            if (instance == null || instance.initializeFailed)
            {
                SetPurchaseStatus = Status.Failed;
                return;
            }
            if (instance.storeController == null)
            {
                SetPurchaseStatus = Status.Pending;
                setPurchasesWaiting = true;
                return;
            }
            instance.ApplyPurchases();
        }

        private void ApplyPurchases()
        {
            setPurchasesWaiting = false;
            Product noAds = storeController.products.WithID(kNoAdsNonConsumable);
            if (noAds != null && noAds.hasReceipt)
            {
                RALRIROUtils.Log("UnityIAP: NoAds is owned", RALRIROColor.green);
                uiManager.UpdateUIValue(new UIValue<UpdatePurchaseValue>
                {
                    Type = UIValueType.UpdateCustomizePurchases,
                    Value = new UpdatePurchaseValue { ProductID = ProductID.NoAds }
                });
            }
            SetPurchaseStatus = Status.Success;
        }

        public void BuyProduct(string productId)
        {
            if (storeController == null)
            {
                Message("The store is not available, please try again later.");
                return;
            }
            Product product = storeController.products.WithID(productId);
            if (product == null || !product.availableToPurchase)
            {
                Message("This item is not available for purchase.");
                return;
            }
            RALRIROUtils.Log("UnityIAP: buying " + productId, RALRIROColor.white);
            storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// The store delivers restored purchases again through ProcessPurchase.
        /// </summary>
        public void RestorePurchases()
        {
            if (storeExtensions == null)
            {
                Message("The store is not available, please try again later.");
                return;
            }
            storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(result =>
            {
                RALRIROUtils.Log("UnityIAP: restore finished: " + result, RALRIROColor.white);
            });
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            RALRIROUtils.Log("UnityIAP: store initialised", RALRIROColor.green);
            storeController = controller;
            storeExtensions = extensions;
            if (setPurchasesWaiting)
            {
                ApplyPurchases();
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            RALRIROUtils.Log("UnityIAP: store initialisation failed: " + error, RALRIROColor.red);
            initializeFailed = true;
            if (setPurchasesWaiting)
            {
                setPurchasesWaiting = false;
                SetPurchaseStatus = Status.Failed;
            }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            RALRIROUtils.Log("UnityIAP: purchase of " + e.purchasedProduct.definition.id, RALRIROColor.green);
            iapManager.ValidateReceipt(e.purchasedProduct.receipt);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            RALRIROUtils.Log("UnityIAP: purchase failed: " + p, RALRIROColor.red);
            Message("Purchase failed, you have not been charged.");
        }

        private void Message(string message)
        {
            uiManager.UpdateUIValue(new UIValue<MessageValue>
            {
                Type = UIValueType.ConnectionAlert,
                Value = new MessageValue { Message = message, Seconds = 3f }
            });
        }
    }
}
