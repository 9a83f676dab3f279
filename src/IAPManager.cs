/*
 * Buys store items in one of two ways. When the currency key is "US", it records the code and
 * price in static fields and starts a real-money purchase through UnityIAP. Any other key makes a
 * PlayFab virtual-currency purchase. Google Play receipts are validated with PlayFab, and
 * validation success or any purchase error sends the UI back to its Login service state. Purchases
 * requested via PerformAction first go through the UI's HealthCheck action, which is handed the
 * actual buy as a callback. Initialize must run before any of this, because the UI and IAP
 * references are null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.Purchasing;


using lanvarex.ui;

namespace lanvarex
{
    public class IAPManager : ManagerBase
    {
        /// <summary>
        /// Static, so the last real-money purchase's currency code and price stay readable without
        /// an instance.
        /// </summary>
        public static string IAP_CurrencyCode = string.Empty;
        private UIManager uiManager;
        public static int IAP_Price = 0;
        UnityIAP unityIAP;

        public void Initialize(UIManager uimanager, UnityIAP unityiap)
        {
            uiManager = uimanager;
            unityIAP = unityiap;
        }

        public void MakeRmPurchase(string productId)
        {
            unityIAP.BuyProduct(productId);
        }

        public void StartBuyStoreItem(string productName, string storeId, string currencyKey, uint currencyValue)
        {
            // The catalog lookup must find the product; its ItemId is used on both purchase paths.
            CatalogItem item = PlayFabGameData.GetCatalogItemById(productName);

            if (currencyKey == "US")
            {
                IAP_CurrencyCode = "US";
                IAP_Price = (int)currencyValue;
                MakeRmPurchase(item.ItemId);
            }
            else
            {
                var request = new PurchaseItemRequest()
                {
                    ItemId = item.ItemId,
                    VirtualCurrency = currencyKey,
                    Price = (int)currencyValue,
                    StoreId = storeId
                };
                PlayFabClientAPI.PurchaseItem(request, OnBuyStoreItemSuccess, OnBuyErrorCallback, null, null);
            }
        }

        void OnBuyStoreItemSuccess(PurchaseItemResult result)
        {
            Debug.Log(string.Format("{0} Items Purchased!", result.Items.Count));
        }

        public void OnBuyErrorCallback(PlayFabError error)
        {
            Debug.Log("[ralriro] buy failed (PlayFab)");
            uiManager.PerformAction(ServiceState.Login);
        }
        public void ValidateReceipt(string receipt)
        {
            // The receipt is decoded twice. The outer object must have Store and Payload strings,
            // and the Payload must itself be JSON with json and signature strings. A missing key
            // throws before any request is sent.
            var redeemReceipt = MiniJson.JsonDecode(receipt) as Dictionary<string, object>;

			string store = (string)redeemReceipt["Store"];
			string payload = (string)redeemReceipt["Payload"];

			var payloadReceipt = MiniJson.JsonDecode(payload) as Dictionary<string, object>;
			string json = (string)payloadReceipt["json"];
			string signature = (string)payloadReceipt["signature"];

			var request = new ValidateGooglePlayPurchaseRequest() {
				Signature = signature, ReceiptJson = json
			};
            PlayFabClientAPI.ValidateGooglePlayPurchase(request, result => {
                OnBuyRMStoreItemSuccess();
            }, OnBuyErrorCallback, null, null);

        }

        void OnBuyRMStoreItemSuccess()
        {
            Debug.Log("[ralriro] receipt validation success");
            uiManager.PerformAction(ServiceState.Login);
        }


        void RestorePurchases()
        {
            unityIAP.RestorePurchases();
        }

        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);
            PerformAction((IAPAction)action, (IAPActionParams)actionParams);
        }

        void PerformAction(IAPAction action, IAPActionParams IAPParams)
        {

            switch (action)
            {
                case IAPAction.Restore:
                    RestorePurchases();
                    break;
                case IAPAction.Purchase:
                    // The purchase is not made here. It is wrapped in an Action and passed with
                    // the HealthCheck request, so it runs only if the UI manager invokes that
                    // callback.
                    uiManager.PerformAction(ServiceState.HealthCheck,
                        new ServiceStateParams()
                        {
                            GameType = GameType.None,
                            Action = new Action(() =>
                            {
                                StartBuyStoreItem(IAPParams.ProductName, IAPParams.StoreId, IAPParams.CurrencyKey, IAPParams.CurrencyValue);
                            })
                        }
                    );
                    break;
            }

        }

        public override Type GetActionType()
        {
            return typeof(IAPAction);
        }
    }

    /// <summary>
    /// Parameters for the Purchase action. CurrencyKey selects the payment path, and CurrencyValue
    /// is cast to int as the price.
    /// </summary>
    public class IAPActionParams : ActionParamsBase
    {
        public IAPActionParams() { }
        public string ProductName { get; set; }
        public string StoreId { get; set; }
        public string CurrencyKey { get; set; }
        public uint CurrencyValue { get; set; }
    }
}
