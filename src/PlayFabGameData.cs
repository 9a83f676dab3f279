/*
 * Caches the "Functionalities" PlayFab catalog in a static dictionary keyed by item id and tracks
 * the fetch through CatalogStatus (Pending, then Success or Failed). GetCatalogInfo starts the
 * request, and OnGetCatalogSuccess refills the dictionary before running the optional callback.
 * GetCatalogItemById and GetIconByItemById read that dictionary, so they find nothing until a
 * fetch has succeeded.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab;
using PlayFab.Json;
using UnityEngine;

namespace lanvarex
{
    public static class PlayFabGameData
    {
        #region Catalog Info
        public static Status CatalogStatus = Status.None;
        public static Dictionary<string, CatalogItem> functionalCatalogItems = new Dictionary<string, CatalogItem>();
        #endregion

        #region Retrieval Methods
        public static CatalogItem GetCatalogItemById(string id)
        {
            // Null or empty ids return null without touching the dictionary.
            if (String.IsNullOrEmpty(id))
            {
                return null;
            }
            CatalogItem item;
            // TryGetValue leaves item null when the id is absent, so unknown ids also return null.
            functionalCatalogItems.TryGetValue(id, out item);
            return item;
        }
        #endregion

        #region Catalog Methods

        #region Used to retrieve functionalities
        //https://api.playfab.com/Documentation/Client/method/GetCatalogItems

        /// <summary>
        /// Static method used to get our entire database catalog. This
        /// returns all categories from: Data, Rate and Store. Filtering
        /// must be done on the client side.
        /// </summary>
        /// <param name="action"></param>
        public static void GetCatalogInfo(System.Action action = null)
        {
            CatalogStatus = Status.Pending;

            var request = new GetCatalogItemsRequest()
            {
                CatalogVersion = "Functionalities"
            };

            PlayFabClientAPI.GetCatalogItems(request, result => OnGetCatalogSuccess(result, action), OnGetCatalogFail);
        }

        static void OnGetCatalogSuccess(GetCatalogItemsResult result, System.Action action)
        {
            Debug.Log("[ralriro] Catalogue Retrived");
            // Cleared before refilling, so items removed from the catalog disappear. Until this
            // success path runs, readers still see the previous contents while the status is
            // Pending.
            functionalCatalogItems.Clear();
            foreach (var item in result.Catalog)
            {
                Debug.Log("[ralriro] Catalogue Retrived Item Id: " + item.ItemId);
                // The indexer is used instead of Add, so a repeated ItemId keeps the last entry
                // instead of throwing.
                functionalCatalogItems[item.ItemId] = item;
            }

            CatalogStatus = Status.Success;
            action?.Invoke();   // if the parameter is not null; invoke the reference object; aka act as call back to register the UI elements
        }

        static void OnGetCatalogFail(PlayFabError error)
        {
            // The dictionary keeps its earlier contents, and the callback is not invoked on
            // failure.
            CatalogStatus = Status.Failed;
        }

        //Get Icon by Catalog ItemId
        public static string GetIconByItemById(string catalogItemId, string iconDefault = "Default")
        {
            CatalogItem item = GetCatalogItemById(catalogItemId);
            // Unknown items return null rather than iconDefault, so callers can tell a missing
            // item from a missing icon.
            if (item == null)
            {
                return null;
            }
            string icon = iconDefault;
            // CustomData is read as a flat string-to-string JSON object. For example,
            // {"icon":"sword"} returns "sword", while no "icon" key returns iconDefault. A parse
            // exception is logged and also falls back to iconDefault.
            try
            {
                Dictionary<string, string> deserializeObject = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(item.CustomData);
                if (deserializeObject != null && deserializeObject.TryGetValue("icon", out string _icon))
                {
                    icon = _icon;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            return icon;
        }
        #endregion
        #endregion
    }
}
