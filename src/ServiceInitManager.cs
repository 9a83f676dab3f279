/*
 * Brings the push, social and PlayFab services up and gates game modes on their health. Initialize
 * stores the four managers and must run before Init, Login or any action, since every path uses
 * them. Login starts push setup and runs LoginHandler as a coroutine. That coroutine shows a
 * loading dialogue and polls static account status flags in bounded one-second waits. It then
 * requests catalog, inventory, purchases, title data, friends and push registration in dependency
 * order, runs the caller's callback and refreshes the social UI. ServiceHealthCheck either runs a
 * callback at once or shows a dialogue whose Retry goes back through Login with a callback that
 * repeats the check.
 */
using lanvarex.ui;
using System.Collections;
using UnityEngine;
namespace lanvarex
{
    public class ServiceInitManager : ManagerBase
    {
        /// <summary>
        /// These are set only by Initialize and are null until it runs, so Init, Login and both
        /// checks would throw before then.
        /// </summary>
        PushNotificationManager pushManager;
        SocialManager socialManager;
        PlayFabManager playfabManager;
        UIManager uiManager;
        public ServiceInitManager() { }
        public void Initialize(PushNotificationManager push, SocialManager social, PlayFabManager playfab, UIManager uimanager)
        {
            pushManager = push;
            socialManager = social;
            playfabManager = playfab;
            uiManager = uimanager;
        }

        /// <summary>
        /// Starts push setup alone, without the login sequence, its waits or its dialogues.
        /// </summary>
        public void Init()
        {
            Debug.Log("[ralriro] intializing services");
            pushManager.PerformAction(PushAction.Init);
        }

        /// <summary>
        /// Push setup is requested before the coroutine starts polling
        /// PushNotificationManager.HasToken. A null action is allowed, because LoginHandler skips
        /// the callback step when there is none.
        /// </summary>
        public void Login(System.Action action = null)
        {
            Debug.Log("[ralriro] intializing services");
            pushManager.PerformAction(PushAction.Init);
            StartCoroutine(LoginHandler(action));
        }

        /// <summary>
        /// Runs action only when every service that the game type needs reports ready. Otherwise it
        /// shows a blocking dialogue and does not run action here. The Retry closure calls this
        /// method again with the same arguments, so each retry reads the flags as they are at that
        /// moment rather than reusing this result.
        /// </summary>
        private void ServiceHealthCheck(GameType gameType, System.Action action)
        {
            switch (gameType)
            {
                // Facebook play needs a Facebook login, a successful push status, and a PlayFab
                // account that is connected, logged in and has success status.
                case GameType.OnlineFacebook:
                    if (FaceBookAccount.IsLoggedIn && PushNotificationManager.Status == Status.Success && PlayFabAccount.IsConnected && PlayFabAccount.IsLoggedIn && PlayFabAccount.Status == Status.Success)
                    {
                        action();
                    }
                    else
                    {
                        // This is the negation of the ready check above, so it holds whenever that
                        // check failed.
                        if (PushNotificationManager.Status != Status.Success || !PlayFabAccount.IsConnected || !PlayFabAccount.IsLoggedIn || !FaceBookAccount.IsLoggedIn || PlayFabAccount.Status != Status.Success)
                        {
                            // A missing Facebook login takes priority over every other failure.
                            // This dialogue offers SocialAction.Login and stores no retry closure,
                            // so action is not kept for after the login.
                            if (!FaceBookAccount.IsLoggedIn)
                            {
                                uiManager.DialogueRequest(new DialogueRequest()
                                {
                                    Type = DialogueType.Full,
                                    Title = "Facebook Login",
                                    Summary = "You need to log into Facebook to play with friends.",
                                    PrimaryLabel = "Cancel",
                                    PrimaryAction = null,
                                    SecondaryLabel = "Login",
                                    SecondaryAction = SocialAction.Login,
                                });
                            }
                            else
                            {
                                string title;
                                string message;
                                // Messages go from broadest to narrowest: all four PlayFab and
                                // push checks failing, then the PlayFab connection or status, then
                                // push alone. The final branch is left with a connected PlayFab
                                // account that has success status but is not logged in. Example:
                                // push pending while PlayFab is fully ready picks the push
                                // message.
                                if (PushNotificationManager.Status != Status.Success && !PlayFabAccount.IsConnected && !PlayFabAccount.IsLoggedIn && PlayFabAccount.Status != Status.Success)
                                {
                                    title = "Unable to connect to services";
                                    message = "It appears you are not connected to our game services and not registered for notifications. Please ensure you have an active internet connection and that notifications are enabled for this game.";
                                }
                                else
                                if (!PlayFabAccount.IsConnected || PlayFabAccount.Status != Status.Success)
                                {
                                    title = "Internet connectivity issue";
                                    message = "Please verify you have an active internet connection and try again.";
                                }
                                else if (PushNotificationManager.Status != Status.Success)
                                {
                                    title = "Not registered for push";
                                    message = "Please verify you have enabled notifications for this app. They are required for friend invites.";
                                }
                                else
                                {
                                    title = "Issue connecting to serverices";
                                    message = "Please verify you have an active internet connection and notifications enabled.";
                                }

                                // Retry sends ServiceState.Login with this closure as the params'
                                // Action. If that reaches PerformAction below, Login runs the
                                // whole LoginHandler sequence and calls the closure at the end, so
                                // the check is repeated after the service waits.
                                System.Action retryAction = () => { ServiceHealthCheck(gameType, action); };
                                uiManager.DialogueRequest(new DialogueRequest()
                                {
                                    Type = DialogueType.Full,
                                    Title = title,
                                    Summary = message,
                                    PrimaryLabel = "Cancel",
                                    PrimaryAction = null,
                                    SecondaryLabel = "Retry",
                                    SecondaryAction = ServiceState.Login,
                                    SecondaryParams = new ServiceStateParams() { Action = retryAction }
                                });
                            }
                        }

                    }
                    break;
                // Online play ignores Facebook and push and checks only the PlayFab connection,
                // login and status.
                case GameType.Online:
                    if (PlayFabAccount.IsConnected && PlayFabAccount.IsLoggedIn && PlayFabAccount.Status == Status.Success)
                    {
                        action();
                    }
                    else
                    {
                        string title = "Not connected to services";
                        string message = "Please verify you have an active internet connection and try again.";
                        System.Action retryAction = () => { ServiceHealthCheck(gameType, action); };
                        uiManager.DialogueRequest(new DialogueRequest()
                        {
                            Type = DialogueType.Full,
                            Title = title,
                            Summary = message,
                            PrimaryLabel = "Cancel",
                            PrimaryAction = null,
                            SecondaryLabel = "Retry",
                            SecondaryAction = ServiceState.Login,
                            SecondaryParams = new ServiceStateParams() { Action = retryAction }
                        });
                    }
                    break;
                // With no game type, the gate is a loaded catalog plus the PlayFab status; the
                // login flags are not checked.
                case GameType.None:
                    if (PlayFabGameData.CatalogStatus == Status.Success && PlayFabAccount.Status == Status.Success)
                    {
                        action();
                    }
                    else
                    {
                        string title = "Connectivity Issue";
                        string message = "Please verify you have an active internet connection and try again.";
                        System.Action retryAction = () => { ServiceHealthCheck(gameType, action); };
                        uiManager.DialogueRequest(new DialogueRequest()
                        {
                            Type = DialogueType.Full,
                            Title = title,
                            Summary = message,
                            PrimaryLabel = "Cancel",
                            PrimaryAction = null,
                            SecondaryLabel = "Retry",
                            SecondaryAction = ServiceState.Login,
                            SecondaryParams = new ServiceStateParams() { Action = retryAction }
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Every wait loop below polls once per second and gives up after seven waits. Passes with
        /// retries 0 through 5 keep looping, and the seventh pass sees 6 and exits. There are six
        /// such loops plus a two-second delay before the callback, so the worst case is about 44
        /// seconds. A timeout does not stop the sequence, because later steps test the flags
        /// themselves.
        /// </summary>
        IEnumerator LoginHandler(System.Action action)
        {
            // The loading dialogue stays up until DialogueRequest(null) at the end, which runs
            // after all waits and the callback.
            uiManager.DialogueRequest(new DialogueRequest() { Type = DialogueType.Loading, Title = "Load Screen?", Summary = "Loading..." });
            // Because this starts false, the PlayFab and push loop runs at least once, so a token
            // check is always requested even if PlayFab is already logged in.
            bool pushOn = false;
            int retries = 0;
            while (!FaceBookAccount.IsInitialized)
            {
                yield return new WaitForSeconds(1f);
                if (retries > 5)
                {
                    break;
                }
                retries++;
            }
            // PlayFab login is requested only once here; the next loop waits for it and does not
            // request it again.
            if (!PlayFabAccount.IsLoggedIn)
            {
                playfabManager.PerformAction(PlayFabAction.Login);
            }

            retries = 0;
            // Each pass asks push to check its token before reading HasToken, so pushOn reflects a
            // check made on that pass. The loop ends when PlayFab is logged in with success status
            // and a token exists, or when it times out.
            while (!PlayFabAccount.IsLoggedIn || !pushOn || PlayFabAccount.Status != Status.Success)
            {
                yield return new WaitForSeconds(1f);
                pushManager.PerformAction(PushAction.CheckToken);
                pushOn = PushNotificationManager.HasToken;
                if (retries > 5)
                {
                    retries = 0;
                    break;
                }
                retries++;
            }

            // GetUserInventory is handed to the catalog request and SetPurchases to the inventory
            // request. This builds the chain catalog, then inventory, then purchases.
            System.Action SetPurchases = () =>
            {
                UnityIAP.SetPurchases();
            };
            System.Action GetUserInventory = () =>
           {
               playfabManager.PerformAction(PlayFabAction.UserInventory, new PlayFabParams() { Action = SetPurchases });
           };
            // Catalog and title data are requested only when the PlayFab status is successful.
            if (PlayFabAccount.Status == Status.Success)
            {
                PlayFabGameData.GetCatalogInfo(GetUserInventory);
                playfabManager.PerformAction(PlayFabAction.GetTitleData);
            }
           
            // The friends list also needs a Facebook login, and push registration needs a token.
            // Either request may be skipped while the rest of the sequence continues.
            if (PlayFabAccount.IsLoggedIn && FaceBookAccount.IsLoggedIn && PlayFabAccount.Status == Status.Success)
            {
                playfabManager.PerformAction(PlayFabAction.GetFriendsList);
            }
            if (PlayFabAccount.IsLoggedIn && PushNotificationManager.HasToken && PlayFabAccount.Status == Status.Success)
            {
                pushManager.PerformAction(PushAction.Register);
            }
            retries = 0;
            // Friend list and catalog are awaited together within one seven-wait budget, before
            // the inventory that the catalog step leads to.
            while (PlayFabAccount.FBFriendStatus == Status.Pending || PlayFabGameData.CatalogStatus == Status.Pending)
            {
                yield return new WaitForSeconds(1f);
                if (retries > 5)
                {
                    retries = 0;
                    break;
                }
                retries++;
            }

            retries = 0;
            while (PlayFabManager.InventoryStatus == Status.Pending)
            {
                yield return new WaitForSeconds(1f);
                if (retries > 5)
                {
                    retries = 0;
                    break;
                }
                retries++;
            }

            retries = 0;
            // Purchase status is awaited last among the data steps, since SetPurchases sits at the
            // end of the catalog and inventory chain.
            while (UnityIAP.SetPurchaseStatus == Status.Pending)
            {
                yield return new WaitForSeconds(1f);
                if (retries > 5)
                {
                    retries = 0;
                    break;
                }
                retries++;
            }

            retries = 0;
            // Push registration is awaited under nearly the same conditions as the Register call
            // above; this test leaves out the PlayFab login flag.
            if (PushNotificationManager.HasToken && PlayFabAccount.Status == Status.Success)
            {
                while (PushNotificationManager.Status == Status.Pending)
                {
                    yield return new WaitForSeconds(1f);
                    if (retries > 5)
                    {
                        retries = 0;
                        break;
                    }
                    retries++;
                }
            }

            // The two-second pause happens only when there is a callback. The UI refresh and the
            // closing dialogue call both come after action returns.
            if (action != null)
            {
                yield return new WaitForSeconds(2f);
                action();
            }

            // This runs whether the waits succeeded or timed out, so the social status shown is
            // refreshed either way.
            uiManager.PerformAction(SocialAction.UpdateUI);
            uiManager.DialogueRequest(null);
        }

        /// <summary>
        /// Both arguments are cast before dispatch. A non-ServiceState action throws
        /// InvalidCastException. Null params pass the cast but make the HealthCheck or Login case
        /// throw when it reads them.
        /// </summary>
        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);
            PerformAction((ServiceState)action, (ServiceStateParams)actionParams);
        }

        private void PerformAction(ServiceState action, ServiceStateParams actionParams)
        {
            switch (action)
            {
                // HealthCheck reads both GameType and Action from the params, while Login uses
                // only Action.
                case ServiceState.HealthCheck:
                    ServiceHealthCheck(actionParams.GameType, actionParams.Action);
                    break;

                case ServiceState.Login:
                    Login(actionParams.Action);
                    break;
            }
        }

        public override System.Type GetActionType() { return typeof(ServiceState); }
    }
}
