/*
 * A settings screen that forwards button clicks to uiManager as settings, social, account and
 * purchase actions. It redraws itself from values pushed back through UpdateUIValue. On Start it
 * sends its own version value through uiManager, hides the restore-purchases button and shows the
 * Play Services icon and label. It then applies the saved sound and shadow states from
 * PlayerPrefs. Facebook login state and like count also arrive as UI values, and the like count is
 * held in a static field reached through the nested FacebookLikesValue wrapper.
 */
using lanvarex;
using lanvarex.communication;
using lanvarex.input;
using lanvarex.player;
using lanvarex.utilities;
using UnityEngine;

namespace lanvarex.ui
{
    public class SettingsPanel : MenuBase
    {
        [Header("UILables")]
        public UILabel versionNumberLabel;
        public UILabel gcPSButtonLabel;
        public UILabel facebookStatusLabel;
        public UILabel fbLikes;
        [Header("UISprites")]
        public UISprite soundFxIcon;
        public UISprite shadowIcon;
        public UISprite facebookIcon;
        public UISprite gameCenterIcon;
        public UISprite googlePlayServiceIcon;
        [Header("UIButtons")]
        public UIButton soundFxButton;
        public UIButton shadowsButton;
        public UIButton fbButton;
        public UIButton restorePurchases;
        public UIButton emailUs;


        /// <summary>
        /// Version is read at call time from GameManager.GameVersion rather than stored in the
        /// wrapper.
        /// </summary>
        public class GameVersionValue
        {
            public string Version
            { get { return GameManager.GameVersion; } }
        }

        /// <summary>
        /// Likes reads and writes the static likes field, so every wrapper instance and every panel
        /// sees the same value.
        /// </summary>
        public class FacebookLikesValue
        {
            public string Likes
            { get { return SettingsPanel.likes; } set { SettingsPanel.likes = value; } }
        }

        /// <summary>
        /// 0 means on and 1 means off, as read in SetStartupStates.
        /// </summary>
        private int soundState;
        private int shadowState;
        /// <summary>
        /// Mirrors the last FaceBookStatus value received.
        /// </summary>
        private bool fbLoggedIn;
        private bool gsLoggedIn;
        private static string likes;

        // Use this for initialization
        private void Start()
        {
            GameVersionValue value = new GameVersionValue();
            // The version label is filled by the GetVersion case of UpdateUIValue when this value
            // is delivered back to the panel.
            uiManager.UpdateUIValue(new UIValue<GameVersionValue> { Type = UIValueType.GetVersion, Value = value });
            // Restore purchases is hidden, and the Play Services icon is shown instead of the Game
            // Center one, with the label set to match.
            NGUITools.SetActive(restorePurchases.gameObject, false);
            NGUITools.SetActive(googlePlayServiceIcon.gameObject, true);
            NGUITools.SetActive(gameCenterIcon.gameObject, false);
            gcPSButtonLabel.text = "PLAY SERVICES";
            SetStartupStates();
        }
        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            RALRIROUtils.Log("SettingsPanel Received click SettingsPanel:  ButtonID: " + buttonId + " : " + button, RALRIROColor.white);

            switch (buttonId)
            {
                case MenuButtonId.Settings_Back:
                    uiManager.Back();
                    break;
                case MenuButtonId.Settings_SoundFx:
                    uiManager.PerformAction(SettingsAction.ToggleSound);
                    break;
                case MenuButtonId.Settings_Shadows:
                    uiManager.PerformAction(SettingsAction.ToggleShadows);
                    break;
                // The Facebook button only requests login; its label and colour change only when a
                // FaceBookStatus value arrives.
                case MenuButtonId.Settings_FaceBook:
                    uiManager.PerformAction(SocialAction.Login);
                    break;
                case MenuButtonId.Settings_GameServices:
                    uiManager.PerformAction(AccountAction.ShowAchievements);
                    break;
                case MenuButtonId.Settings_RestorePurchases:
                    uiManager.PerformAction(IAPAction.Restore);
                    break;
                case MenuButtonId.Settings_EmailUs:
                    uiManager.PerformAction(SettingsAction.EmailUs);
                    break;
            }
        }
        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            switch (uiValue.Type)
            {
                case UIValueType.FaceBookStatus:
                    UIValue<SocialValue> socialValue = uiValue as UIValue<SocialValue>;
                    SetFB(socialValue.Value.FaceBookLoggedIn);
                    fbLoggedIn = socialValue.Value.FaceBookLoggedIn;
                    break;
                case UIValueType.UpdateCustomizePurchases:
                    // Accepted but ignored on this panel.
                    break;
                case UIValueType.GetVersion:
                    UIValue<GameVersionValue> gameVersion = uiValue as UIValue<GameVersionValue>;
                    versionNumberLabel.text = gameVersion.Value.Version;
                    RALRIROUtils.Log("GetVersion: " + gameVersion.Value.Version, RALRIROColor.white);
                    break;
                case UIValueType.FacebookLikes:
                    UIValue<FacebookLikesValue> fbLikesValue = uiValue as UIValue<FacebookLikesValue>;
                    fbLikes.text = fbLikesValue.Value.Likes;
                    break;
                case UIValueType.SoundState:
                    UIValue<SoundState> soundState = uiValue as UIValue<SoundState>;
                    SetFx(soundState.Value);
                    break;
                case UIValueType.ShadowState:
                    UIValue<ShadowState> shadowState = uiValue as UIValue<ShadowState>;
                    SetShadow(shadowState.Value);
                    break;
            }
        }
        /// <summary>
        /// The ON case leaves the icon sprite as it was set at startup and only toggles the icon's
        /// visibility.
        /// </summary>
        private void SetFx(SoundState soundState)
        {
            RALRIROUtils.Log("SetFx: " + soundState.ToString(), RALRIROColor.white);
            switch (soundState)
            {
                case SoundState.ON:
                    soundFxButton.normalSprite = "GreenButton";
                    NGUITools.SetActive(soundFxIcon.gameObject, true);
                    break;
                case SoundState.OFF:
                    soundFxButton.normalSprite = "RedButton";
                    NGUITools.SetActive(soundFxIcon.gameObject, false);
                    break;
            }
        }
        /// <summary>
        /// The shadow icon stays visible here; only its sprite switches between the on and off
        /// check marks.
        /// </summary>
        private void SetShadow(ShadowState shadowState)
        {
            RALRIROUtils.Log("SetShadow: " + shadowState.ToString(), RALRIROColor.white);
            switch (shadowState)
            {
                case ShadowState.ON:
                    shadowsButton.normalSprite = "GreenButton";
                    shadowIcon.spriteName = "togglecheckmarkon";
                    break;
                case ShadowState.OFF:
                    shadowsButton.normalSprite = "RedButton";
                    shadowIcon.spriteName = "togglecheckmarkoff";
                    break;
            }
        }
        /// <summary>
        /// True gives a green Connected button, and false gives a red Log in button.
        /// </summary>
        private void SetFB(bool loggedin)
        {
            if (loggedin == true)
            {
                fbButton.normalSprite = "GreenButton";
                facebookStatusLabel.text = "Connected";
            }
            else if (loggedin == false)
            {
                fbButton.normalSprite = "RedButton";
                facebookStatusLabel.text = "Log in";
            }
        }
        private void SetStartupStates()
        {
            soundState = GetSoundState();
            shadowState = GetShadowState();
            RALRIROUtils.Log("SoundState: " + soundState, RALRIROColor.green);
            Debug.Log("[RALRIRO Settings] SoundState: " + soundState);

            //Set Sound
            switch (soundState)
            {
                // GetSoundState has already set the volume to the raw stored value, so these cases
                // decide the final volume. For example, a stored 1 first gives volume 1, then case
                // 1 sets it to 0; a stored 0 gives 0, then case 0 sets it to 1.
                case 0:
                    soundFxButton.normalSprite = "GreenButton";
                    NGUITools.SetActive(soundFxIcon.gameObject, true);
                    soundFxIcon.spriteName = "togglesfxon";
                    AudioListener.volume = 1;
                    break;
                case 1:
                    soundFxButton.normalSprite = "RedButton";
                    NGUITools.SetActive(soundFxIcon.gameObject, false);
                    AudioListener.volume = 0;
                    break;
			}
			//Set Shadows
			switch (shadowState)
			{
				case 0:
					SetShadow(ShadowState.ON);
					break;
				case 1:
					SetShadow(ShadowState.OFF);
					break;
			}
		}

        /// <summary>
        /// Wraps the result in a FacebookLikesValue, which also stores it in the static field, and
        /// sends it through uiManager. The result must be a string or null, or the cast throws.
        /// </summary>
        private void OnFBLikesComplete(string error, object result)
        {
            var likesValue = new FacebookLikesValue();
            likesValue.Likes = (string)result;
            uiManager.UpdateUIValue(new UIValue<FacebookLikesValue> { Type = UIValueType.FacebookLikes, Value = likesValue });
            RALRIROUtils.Log("FB Likes: " + likesValue.Likes + " Error: " + error, RALRIROColor.white);
        }
        private int GetSoundState()
        {
            int state = PlayerPrefs.GetInt("SoundState", 0);
            // Sets the volume to the raw stored int; SetStartupStates then overwrites it for
            // stored values 0 and 1.
            AudioListener.volume = state;
            return state;
        }
        private int GetShadowState()
        {
            int state = PlayerPrefs.GetInt("ShadowState", 0);
            return state;
        }
    }
}
