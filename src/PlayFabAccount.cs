using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFabError = PlayFab.PlayFabError;
using PlayFabSettings = PlayFab.PlayFabSettings;

namespace lanvarex
{
    /// <summary>
    /// Account layer backed by PlayFab; login state, stats, friends and inventory caches are
    /// static, so every instance shares them.
    /// </summary>
    public class PlayFabAccount : AccountBase
    {
        protected PlayFabManager PlayFabManager;
        static string playFabId;
        static int wins = 0;

        static bool isLoggedIn = false;
        static string playfabDisplayName;
        static List<FacebookPlayFabIdPair> facebookPlayFabIds;
        public static Status FBFriendStatus = Status.None;
        public static Status Status = Status.None;

        #region Cached data for inventory and Catalog
        /// <summary>
        /// Keyed by ItemId, one entry per distinct item; filled only when the catalog is already
        /// loaded, otherwise left empty after each inventory refresh.
        /// </summary>
        public static readonly Dictionary<string, InventoryCategory> inventoryByCategory = new Dictionary<string, InventoryCategory>();
        public static readonly Dictionary<string, int> virtualCurrency = new Dictionary<string, int>();
        public static readonly List<ItemInstance> playerInventory = new List<ItemInstance>();
        #endregion

        public static string PlayFabId
        {
            get { return playFabId; }
        }

        public static int Wins
        {
            get { return wins; }
        }

        public static bool IsLoggedIn
        {
            get { return isLoggedIn; }
        }

        /// <summary>
        /// Reflects the SDK's session, which can differ from IsLoggedIn: that flag is set only
        /// after account info loads and cleared only by Logout.
        /// </summary>
        public static bool IsConnected
        {
            get { return PlayFabClientAPI.IsClientLoggedIn(); }
        }

        public static string PlayFabDisplayName
        {
            get { return playfabDisplayName; }
        }

        public static List<FacebookPlayFabIdPair> FaceBookPlayFabIds
        {
            get { return facebookPlayFabIds; }
        }

        public event PlayFabEventHandler OnPlayFabEvent;

        #region Base Implementation of AccountBase
        public override void Logout()
        {
            isLoggedIn = false;
        }
        #endregion

        #region PlayFab login
        void Start()
        {
        }

        /// <summary>
        /// Method "Login" is overridden from AccountBase abstract class.
        /// This method will verify whether a device login or a facebook
        /// login should be used.
        /// </summary>
        public override void Login()
        {
            Debug.Log("[ralriro] face logged in PF flow: " + FaceBookAccount.IsLoggedIn);
            // Pending is replaced by Success or Failed in the login callbacks; it stays Pending if
            // no callback runs.
            Status = Status.Pending;
            if (FaceBookAccount.IsLoggedIn)
                FacebookLogin();
            else
                DeviceLogin();
        }

        /// <summary>
        /// Method "DeviceLogin" is used as a default login for the
        /// android device ID. This is our main login for the collection
        /// of any user that has not signed in via Facebook. This value
        /// will be used by PlayFab for cross device login and persistent userID.
        /// </summary>
        public void DeviceLogin(Action action = null)
        {
            // CreateAccount makes a first login on a new device create the account instead of
            // failing.
            LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
                OS = SystemInfo.operatingSystem,
                AndroidDevice = SystemInfo.deviceModel,
                CreateAccount = true
            };
            PlayFabClientAPI.LoginWithAndroidDeviceID(request, result =>
            {
                Debug.Log("[RALRIRO] PlayFab ID: " + result.PlayFabId);
                playFabId = result.PlayFabId;

                // The caller's action runs before LoginSuccess, so at that point playFabId is set
                // but Status is still Pending.
                if (action != null)
                {
                    action();
                }

                LoginSuccess();

            },
                error =>
                {
                    Debug.Log("[RALRIRO] Playfab Login Error " + error.Error + " : " + error.ErrorMessage);
                    LoginFail(error);
                });
        }

        /// <summary>
        /// If a user has a valid login to PlayFab via any means, info is sent back
        /// and our playerid or player name is set in PlayerPrefs.
        /// </summary>
        private void LoginSuccess()
        {
            // Success is set before account info is fetched; a failure there calls LoginFail and
            // turns Status to Failed.
            Status = Status.Success;
            // Both login paths reach here after setting playFabId, so the stored ID matches the
            // account just signed in.
            PlayerPrefs.SetString("PlayFabID", playFabId);
            var request = new GetAccountInfoRequest();
            PlayFabClientAPI.GetAccountInfo(request,
                result =>
                {
                    isLoggedIn = true;

                    //if a persistant display name for player is null, new player or new device
                    if (result.AccountInfo.TitleInfo.DisplayName == null ||
                            result.AccountInfo.TitleInfo.DisplayName.Length == 0)
                    {
                        //the player id will be registered for login info
                        playfabDisplayName = playFabId;
                    }
                    else
                    {
                        //the player name will be returned instead of the playerid
                        playfabDisplayName = result.AccountInfo.TitleInfo.DisplayName;
                    }
                    // With no display name, this stores the PlayFab ID under the username key.
                    PlayerPrefs.SetString("PlayFabUsername", playfabDisplayName);

                    // Raised without a null check: with no subscriber to OnPlayFabEvent this
                    // throws inside the callback, as do the other raises in this class.
                    OnPlayFabEvent(this, new PlayFabEventArgs(PlayFabEvent.LoginSuccessful));
                },
                error =>
                {
                    Debug.Log("[RALRIRO] Playfab Get Account Info Error " + error.Error + " : " + error.ErrorMessage);
                    LoginFail(error);
                }
                );
        }

        /// <summary>
        /// If any account load, credential or option fails
        /// for a login, the failure is reported to the listeners so that
        /// the caller can display an error window to the player.
        /// </summary>
        /// <param name="error"></param>
        private void LoginFail(PlayFabError error)
        {
            Status = Status.Failed;
            RALRIROAnalytics.Event(RCSAEvent.PlayFabError, GameType.Online);
            Debug.Log("[ralriro] PF Login Error : " + error.Error);

            // Link conflicts are reported as ValidateLogin so the listener can handle them apart
            // from other login errors.
            switch (error.Error)
            {
                case PlayFabErrorCode.LinkedAccountAlreadyClaimed:
                case PlayFabErrorCode.AccountAlreadyLinked:
                    OnPlayFabEvent(this, new PlayFabEventArgs(PlayFabEvent.ValidateLogin));
                    break;

                default:
                    OnPlayFabEvent(this, new PlayFabEventArgs(PlayFabEvent.LoginError));
                    break;

            }
        }
        #endregion

        #region PlayFab Statistics & Leaderboards

        public void GetPlayerStats()
        {
            List<string> StatisticNames = new List<string>();
            // Only the "win" statistic is requested; if the server returns none, Wins keeps its
            // previous value (0 at start).
            StatisticNames.Add("win");

            GetPlayerStatisticsRequest request = new GetPlayerStatisticsRequest();
            request.StatisticNames = StatisticNames;

            PlayFabClientAPI.GetPlayerStatistics(request, result =>
            {
                foreach (var eachStat in result.Statistics)
                {
                    switch (eachStat.StatisticName)
                    {
                        case "win":  //Stat name is win
                            {
                                RALRIROUtils.Log("player stats wins: " + eachStat.Value, RALRIROColor.green);
                                wins = eachStat.Value;
                                break;
                            }
                    }
                }

            }, error => { });
        }
        #endregion

        #region PlayFab FACEBOOK Methods

        /// <summary>
        /// When FaceBook has successfully provided us a login, method "FacebookLogin'
        /// is invoked to log in to PlayFab with the Facebook access token,
        /// creating the PlayFab account if needed.
        /// </summary>
        public void FacebookLogin()
        {
            var request = new LoginWithFacebookRequest
            {
                AccessToken = FaceBookAccount._AccessToken,
                CreateAccount = true,
                TitleId = PlayFabSettings.TitleId,
            };
            PlayFabClientAPI.LoginWithFacebook(request,
                result =>
                {
                    playFabId = result.PlayFabId;
                    // The FacebookLoginSuccessful event is raised before account info loads, so
                    // listeners see it ahead of LoginSuccessful and before display name is set.
                    Debug.Log("LoginWithFacebook - newly created? " + result.NewlyCreated + ", " + playFabId);
                    OnPlayFabEvent(this, new PlayFabEventArgs() { EventType = PlayFabEvent.FacebookLoginSuccessful });
                    LoginSuccess();
                },
                error => { LoginFail(error); });
        }

        /// <summary>
        /// Method "LinkDeviceId" links the device id to the current
        /// PlayFab account, which may have been signed in with FaceBook,
        /// to insure more persistence.
        /// </summary>
        void LinkDeviceId()
        {
            var request =
                new LinkAndroidDeviceIDRequest()
                {
                    AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
                    AndroidDevice = SystemInfo.deviceModel,
                    OS = SystemInfo.operatingSystem,
                    ForceLink = true
                };

            // ForceLink moves this device ID onto the current account even if another account
            // already holds it.
            PlayFabClientAPI.LinkAndroidDeviceID(request, resultcust =>
            {
                Debug.Log("Successfully linked custom Android id to fb pf account");

            }, errorcust => {
                Debug.Log("Failed to link Android id to fb pf account");
                LoginFail(errorcust);
            }
            );
        }

        /// <summary>
        /// Method Link Facebook Account will return a successful registration message
        /// back to the player and tag their id as a valid facebook id that is linked
        /// to PlayFab.
        /// </summary>
        public void LinkFacebookAccount()
        {
            var fbToken = FaceBookAccount._AccessToken;
            // ForceLink false makes a Facebook account already tied to another player fail with a
            // link error, which LoginFail reports as ValidateLogin.
            var request = new LinkFacebookAccountRequest
            {
                AccessToken = fbToken,
                ForceLink = false
            };
            PlayFabClientAPI.LinkFacebookAccount(request, result =>
            {
                Debug.Log("[ralriro] Account link successful");
                PlayerPrefs.SetString("LoginPref", "Facebook");
                OnPlayFabEvent(this, new PlayFabEventArgs() { EventType = PlayFabEvent.FacebookLoginSuccessful });
            }, error =>
            {
                Debug.Log("[ralriro] Existing pf account link error");
                LoginFail(error);
            }
            );
        }
        #endregion

        #region Set PlayFab Profile
        /// <summary>
        /// Method "SetUserName" is called from the UI Canvas when a user
        /// has logged in with Device login or Facebook login and doesn't have
        /// a display name set yet. When this method is called, a player's name
        /// is set in the PlayFab database. If the name already exists or contains
        /// profanity, the associated errors are thrown and sent to the UI.
        /// </summary>
        /// <param name="userName"></param>
        public void SetUserName(String userName)
        {
            var request =
                new UpdateUserTitleDisplayNameRequest()
                {
                    DisplayName = userName
                };
            PlayFabClientAPI.UpdateUserTitleDisplayName(request,
                result => {
                    OnPlayFabEvent(this, new PlayFabEventArgs() { EventType = PlayFabEvent.DisplayNameSet, UserName = userName });
                },
                error =>
                {
                    Debug.Log("[ralriro] PF SetUser Error : " + error.Error);
                    // Only a taken or profane name raises an event; any other error is just
                    // logged, so the UI gets no reply.
                    switch (error.Error)
                    {
                        case PlayFabErrorCode.NameNotAvailable: OnPlayFabEvent(this, new PlayFabEventArgs() { EventType = PlayFabEvent.NameTaken }); break;
                        case PlayFabErrorCode.ProfaneDisplayName: OnPlayFabEvent(this, new PlayFabEventArgs { EventType = PlayFabEvent.ProfaneName }); 
                            break;
                    }
                }
                );
        }

        #region Facebook friends list
        //https://api.playfab.com/Documentation/Client/method/GetFriendLeaderboard
        //https://api.playfab.com/Documentation/Client/method/GetPlayFabIDsFromFacebookIDs

        public void GetFriendsList()
        {
            // FriendsList comes from the Facebook layer and is sent as is; result.Data replaces
            // the whole cached pairing list.
            var request = new GetPlayFabIDsFromFacebookIDsRequest()
            {
                FacebookIDs = FaceBookAccount.FriendsList
            };

            PlayFabClientAPI.GetPlayFabIDsFromFacebookIDs(request,
                result => {
                    facebookPlayFabIds = result.Data;
                    OnPlayFabEvent(this,
                               new PlayFabEventArgs() { EventType = PlayFabEvent.FacebookFriendsListSuccessful });
                },
                error =>
                {
                    Debug.Log("[ralriro] PF GetFriends Error : " + error.Error);
                    OnPlayFabEvent(this,
                        new PlayFabEventArgs() {EventType = PlayFabEvent.FacebookFriendsListError});
                }
            );
        }
        #endregion

        #endregion

        #region Get User Inventory
       
        public void GetUserInventory(Action callback = null)
        {
            Debug.Log("[ralriro] PlayFab gathering inventory");
            PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), OnGetInventorySuccess, OnGetInventoryError);

            void OnGetInventorySuccess(GetUserInventoryResult _result)
            {
                // Both caches are cleared and refilled from this result, so items gone on the
                // server disappear locally.
                virtualCurrency.Clear();
                playerInventory.Clear();
                foreach (var kp in _result.VirtualCurrency)
                {
                    virtualCurrency.Add(kp.Key, kp.Value);
                }
                foreach (var catalogItem in _result.Inventory)
                {
                    playerInventory.Add(catalogItem);
                }
                // Cleared even when the catalog is empty, so a refresh before the catalog loads
                // leaves no categories.
                inventoryByCategory.Clear();
                // You can only fill this once the catalog is successfully retrieved
                if (PlayFabGameData.functionalCatalogItems.Count > 0)
                {
                    foreach (var catalogItem in playerInventory)
                    {
                        // Several instances of one item share one entry, so later duplicates are
                        // skipped.
                        if (inventoryByCategory.ContainsKey(catalogItem.ItemId))
                        {
                            continue;
                        }
                        // Items missing from the cached catalog get no category but stay in
                        // playerInventory.
                        var cat = PlayFabGameData.GetCatalogItemById(catalogItem.ItemId);
                        if (cat == null)
                        {
                            continue;
                        }
                        // Gathers every instance with this ItemId, so count equals the stacks
                        // owned; e.g. three instances of one item give count 3.
                        var inv = playerInventory.FindAll(x => x.ItemId.Equals(catalogItem.ItemId));
                        Debug.Log($"[ralriro] Added to player inventory: {catalogItem.ItemId}");
                        inventoryByCategory.Add(catalogItem.ItemId,
                            new InventoryCategory(catalogItem.ItemId, cat, inv));

                        // Check to see if user IAP is cached
                        if (catalogItem.ItemId == UnityIAP.kNoAdsAppleNonConsumable || catalogItem.ItemId == UnityIAP.kNoAdsGoogleNonConsumable)
                        {
                            Debug.Log("[ralriro] Updating UI to reflect an inventory purchase of NoAds");                            
                            // Ownership of either store's remove-ads item is kept in PlayerPrefs;
                            // this code only sets it to 1 and never clears it.
                            PlayerPrefs.SetInt( "IAP_RemoveAds", 1);
                            Debug.Log("[ralriro] Finished UpdateUIValue()");
                        }
                    }
                }
                // Success is set and the callback runs even when categories were skipped for lack
                // of a catalog.
                PlayFabManager.InventoryStatus = Status.Success;
                callback?.Invoke();
            }

            void OnGetInventoryError(PlayFabError error)
            {
                // The callback is not invoked on failure.
                PlayFabManager.InventoryStatus = Status.Failed;
                OnPlayFabEvent(this, new PlayFabEventArgs() { EventType = PlayFabEvent.UserInventoryError });
            }
        }
        #endregion

        #region PlayFab Achievements

        public override void UnlockAchievement(string achievementId)
        {
        }

        public override void SubmitScore(string leaderboardId, long score)
        {
        }

        public override void IncrementEvent(string eventId)
        {
        }
        #endregion

        #region Native Dashboard
        public override void ShowLeaderboards()
        {
        }

        public override void ShowAchievements()
        {
        }

        public override void ShowQuests()
        {
        }
        #endregion
    }

    #region Class: Custom Event Arg structure for PlayFab
    public class PlayFabEventArgs : EventArgs
    {
        public PlayFabEventArgs() { }
        public PlayFabEventArgs(PlayFabEvent eventType)
        {
            this.EventType = eventType;
        }
        public PlayFabEvent EventType { get; set; }
        public List<FacebookPlayFabIdPair> FacebookPlayFabFriends { get; set; }
        public bool IsFacebookLogin { get; set; }

        public UserAccountInfo PlayFabAccountInfo { get; set; }
        public string UserName { get; set; }
    }
    #endregion

    #region inventory
    /// <summary>
    /// One owned item type: its catalog entry and all instances the player holds.
    /// </summary>
    public class InventoryCategory
    {
        public string itemId = string.Empty;
        public CatalogItem catalogRef;
        public List<ItemInstance> inventory;
        public Sprite icon;
        public InventoryCategory(string id, CatalogItem cat, List<ItemInstance> inv)
        {
            this.itemId = id;
            this.catalogRef = cat;
            this.inventory = inv;
        }

        /// <summary>
        /// Throws if built with a null inventory list; GetUserInventory always passes the list from
        /// FindAll.
        /// </summary>
        public int count
        {
            get => inventory.Count;
        }
    }
    #endregion
}
