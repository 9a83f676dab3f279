/*
 * Connects the Facebook account object to the UI and PlayFab managers. Awake takes the other
 * managers from ralriroCore and creates the account. That account's social events drive most
 * follow-up work: errors become timed UI alerts, and login, link, logout and friend results are
 * passed on as PlayFab actions. SocialAction requests arriving through PerformAction start a
 * Facebook login or logout, friend and picture requests, or a refresh of the login status shown in
 * the UI.
 */
using lanvarex.ui;
using System;
using UnityEngine;
namespace lanvarex
{
    public class SocialManager : ManagerBase
    {
        /// <summary>
        /// This must be assigned before Awake runs, since Awake reads its managers. SocialMessage
        /// also reads its uiManager directly.
        /// </summary>
        public RALRIROCore ralriroCore;

        PlayFabManager playFabManager;
        PushNotificationManager pushNotificationManager;
        UIManager uiManager;

        /// <summary>
        /// Created in Awake, and every Facebook call in this class goes through it, so an action
        /// that arrives before Awake would throw.
        /// </summary>
        private FaceBookAccount facebookAccount;

        public SocialManager() { }
        /// <summary>
        /// Relies on ralriroCore being assigned and its managers existing before Awake; the Facebook
        /// account is created and initialised here, before the event handler is attached.
        /// </summary>
        void Awake()
        {
            pushNotificationManager = ralriroCore.pushNotificationManager;
            uiManager = ralriroCore.uiManager;
            playFabManager = ralriroCore.playFabManager;
            facebookAccount = new FaceBookAccount(this);
            facebookAccount.Initialize();
            facebookAccount.OnSocialEvent += new SocialEventHandler(OnSocialEvent);
        }

        void Start()
        {
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Works as a toggle. When logged out it starts the Facebook login. When logged in it asks
        /// for confirmation, and Accept is wired to SocialAction.Logout, which the Logout method
        /// below handles.
        /// </summary>
        private void FaceBookLogin()
        {
            if (!FaceBookAccount.IsLoggedIn)
            {

                facebookAccount.Login();
            }
            else
            {

                uiManager.DialogueRequest(new DialogueRequest()
                {
                    Type = DialogueType.Full,
                    Title = "Facebook Authentication",
                    Summary = "Do you want to log out of Facebook?",
                    PrimaryLabel = "Cancel",
                    PrimaryAction = null,
                    SecondaryLabel = "Accept",
                    SecondaryAction = SocialAction.Logout
                });
            }
        }

        /// <summary>
        /// The UI status is refreshed straight after logout. Once the logout has taken effect,
        /// UILoginStatus takes its logged-out branch and pushes a status with no profile data.
        /// </summary>
        private void Logout()
        {
            facebookAccount.Logout();
            UILoginStatus();
        }

        private void FaceBookInit()
        {

            facebookAccount.Initialize();
        }

        /// <summary>
        /// The logged-in path does not update the UI directly. It requests profile data, and the UI
        /// update that includes FBMe is made by FacebookGotMe when the FacebookGotMe event arrives.
        /// When logged out, it pushes the status at once with the PlayFab id and no profile.
        /// </summary>
        public void UILoginStatus()
        {
            if (FaceBookAccount.IsLoggedIn)
            {


                facebookAccount.GetMeInformation();
            }
            else
            {
                uiManager.UpdateUIValue<SocialValue>(new UIValue<SocialValue>()
                {
                    Type = UIValueType.FaceBookStatus,
                    Value = new SocialValue() { FaceBookLoggedIn = FaceBookAccount.IsLoggedIn, PFId = PlayFabAccount.PlayFabId }
                });


            }
        }

        private void FacebookGotMe()
        {
            uiManager.UpdateUIValue<SocialValue>(new UIValue<SocialValue>()
            {
                Type = UIValueType.FaceBookStatus,
                Value = new SocialValue() { FaceBookLoggedIn = FaceBookAccount.IsLoggedIn, PFId = PlayFabAccount.PlayFabId, FBMe = FaceBookAccount.Me }
            });

        }

        /// <summary>
        /// Events not listed in the switch are only logged. Error events show a localized alert for
        /// the default three seconds. The other events hand work to PlayFabManager; for example, a
        /// friend success refreshes the PlayFab friends list.
        /// </summary>
        private void OnSocialEvent(object sender, SocialEventArgs e)
        {

            Debug.Log("[RALRIRO] - SocialEventArgs - Social Manager : " + this.GetType() + ", " + e.EventType);

            switch (e.EventType)
            {
                case SocialEvent.FacebookFriendError:
                    SocialMessage(LocalizationText.GetText("FacebookFriendError"));
                    break;
                case SocialEvent.FacebookFriendsNotFound:
                    SocialMessage(LocalizationText.GetText("NoFacebookFriendsWithAppInstalled"));
                    break;
                case SocialEvent.FacebookFriendSuccess:
                    playFabManager.PerformAction(PlayFabAction.GetFriendsList);
                    break;
                case SocialEvent.FacebookLoginFailed:
                    SocialMessage(LocalizationText.GetText("FacebookLoginFailed"));
                    break;
                case SocialEvent.FacebookLoginSuccess:
                    FacebookLoginSuccess();
                    break;
                case SocialEvent.FacebookPFLogin:
                    playFabManager.PerformAction(PlayFabAction.FacebookPFLogin);
                    break;
                case SocialEvent.FacebookLinkAccount:
                    playFabManager.PerformAction(PlayFabAction.LinkFaceBook);
                    break;
                case SocialEvent.FacebookGotMe:
                    FacebookGotMe();
                    break;
                case SocialEvent.FacebookLogout:
                    playFabManager.PerformAction(PlayFabAction.FacebookLogout);

                    break;
            }
        }

        /// <summary>
        /// Sent as a ConnectionAlert value with timeout passed as Seconds, so a call that gives no
        /// timeout shows the alert for 3 seconds.
        /// </summary>
        private void SocialMessage(string message, float timeout = 3)
        {

            ralriroCore.uiManager.UpdateUIValue<MessageValue>(new UIValue<MessageValue>()
            {
                Type = UIValueType.ConnectionAlert,
                Value = new MessageValue() { Message = message, Seconds = timeout }
            });

        }

        private void GetProfilePicture(FacebookPicture fbPicture)
        {
            facebookAccount.GetProfilePicture(fbPicture);
        }

        /// <summary>
        /// Pushes the current status first, then requests the profile and the friends list.
        /// </summary>
        private void FacebookLoginSuccess()
        {
            UILoginStatus();
            facebookAccount.GetMeInformation();
            facebookAccount.GetFriends();
        }

        private void GetFriends()
        {
            facebookAccount.GetFriends();
        }

        /// <summary>
        /// Casts before dispatch, so an action that is not a SocialAction, or params that are not
        /// SocialParams, throws InvalidCastException here.
        /// </summary>
        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);
            PerformAction((SocialAction)action, (SocialParams)actionParams);
        }

        private void PerformAction(SocialAction action, SocialParams actionParams)
        {
            switch (action)
            {
                case SocialAction.Login:
                    FaceBookLogin();
                    break;
                case SocialAction.ShowFriends:
                    GetFriends();
                    break;
                case SocialAction.FaceBookInit:
                    FaceBookInit();
                    break;
                case SocialAction.Logout:
                    Logout();
                    break;
                case SocialAction.LoginSuccess:
                    FacebookLoginSuccess();
                    break;
                case SocialAction.UpdateUI:
                    UILoginStatus();
                    break;
                case SocialAction.FacebookPicture:
                    // This is the only case that reads the params; the other actions work with
                    // null SocialParams, but this one needs them to be non-null.
                    GetProfilePicture(actionParams.FacebookPicture);
                    break;
            }
        }

        public override Type GetActionType() { return typeof(SocialAction); }
    }
}
