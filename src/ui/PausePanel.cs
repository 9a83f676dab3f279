/*
 * An in-game pause panel that forwards button clicks to uiManager as game-state, ads or settings
 * actions. Sound and shadow states come back through UpdateUIValue to recolour the toggle buttons
 * and show or hide their icons. On Start it reads the saved SoundState and ShadowState ints from
 * PlayerPrefs, where 0 means on and 1 means off. It applies them to the buttons and sets the
 * global audio volume to match. The toggle clicks do not change the visuals here; they change only
 * when a state value is pushed back.
 */
using lanvarex;
using lanvarex.communication;
using lanvarex.input;
using lanvarex.player;
using lanvarex.utilities;
using System;
using UnityEngine;

namespace lanvarex.ui
{
    public class PausePanel : MenuBase
    {
        [Header("UIButtons")]
        public UIButton soundFxButton;
        public UIButton shadowsButton;
        [Header("UISprites")]
        public UISprite soundFxIcon;
        public UISprite shadowIcon;

        /// <summary>
        /// Cached PlayerPrefs values, 0 for on and 1 for off; any other stored value leaves the
        /// matching control unchanged at startup.
        /// </summary>
        private int soundState;
        private int shadowState;

        public PausePanel()
        {
        }

        // Use this for initialization
        private void Start()
        {
            SetStartupStates();
        }
        public override void OnButtonClick(MenuButtonId buttonId, GameObject button)
        {
            RALRIROUtils.Log("PausePanel OnButtonClick Switch", RALRIROColor.red);

            switch (buttonId)
            {
                // Exiting forfeits the game, requests a fullscreen ad, then navigates back, in
                // that order.
                case MenuButtonId.InGame_ExitGame:
                    uiManager.PerformAction(GameState.Forfeit);
                    uiManager.PerformAction(AdsAction.ShowFullscreen);
                    uiManager.Back();
                    break;
                case MenuButtonId.InGame_Resume:
                    // Resuming only hides this panel; it does not navigate back.
                    uiManager.PerformAction(GameState.Resume);
                    this.Hide();
                    break;
                case MenuButtonId.InGame_ToggleSound:
                    RALRIROUtils.Log("Toggle Sound from InGame Panel", RALRIROColor.yellow);
                    uiManager.PerformAction(SettingsAction.ToggleSound);
                    break;
                case MenuButtonId.InGame_ToggleShadows:
                    RALRIROUtils.Log("Toggle Shadows from InGame Panel", RALRIROColor.yellow);
                    uiManager.PerformAction(SettingsAction.ToggleShadows);
                    break;
            }
        }
        public override void UpdateUIValue<T>(UIValue<T> uiValue)
        {
            switch (uiValue.Type)
            {
                case UIValueType.SoundState:
                    // The Type tag decides which concrete UIValue to cast to, so senders must pair
                    // SoundState with UIValue<SoundState> and ShadowState with
                    // UIValue<ShadowState>.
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
        /// ON gives a green button and a visible icon, and OFF gives a red button and a hidden
        /// icon; any other value changes nothing.
        /// </summary>
        private void SetFx(SoundState soundState)
        {
            RALRIROUtils.Log("SetFx: " + soundState.ToString(), RALRIROColor.white);
            switch (soundState)
            {
                case SoundState.ON:
                    soundFxButton.normalSprite = "GreenButton";
                    soundFxIcon.spriteName = "togglesfxon";
                    NGUITools.SetActive(soundFxIcon.gameObject, true);
                    break;
                case SoundState.OFF:
                    soundFxButton.normalSprite = "RedButton";
                    NGUITools.SetActive(soundFxIcon.gameObject, false);
                    soundFxIcon.spriteName = "togglefxoff";
                    break;
            }
        }

        private void SetShadow(ShadowState shadowState)
        {
            RALRIROUtils.Log("SetShadow: " + shadowState.ToString(), RALRIROColor.white);
            switch (shadowState)
            {
                case ShadowState.ON:
                    shadowsButton.normalSprite = "GreenButton";
                    shadowIcon.spriteName = "togglecheckmarkon";
                    NGUITools.SetActive(shadowIcon.gameObject, true);
                    break;
                case ShadowState.OFF:
                    shadowsButton.normalSprite = "RedButton";
                    NGUITools.SetActive(shadowIcon.gameObject, false);
                    break;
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
                // Worked case: a stored 1 paints the button red, hides the icon and sets
                // AudioListener.volume to 0, muting all audio. A stored 0 restores volume 1.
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
				// Shadow startup reuses SetShadow, mapping 0 to ON and 1 to OFF.
				case 0:
					SetShadow(ShadowState.ON);
					break;
				case 1:
					SetShadow(ShadowState.OFF);
					break;
			}
		}
        private int GetSoundState()
        {
            // Defaults to 0, the on state, when the key has never been saved.
            int state = PlayerPrefs.GetInt("SoundState", 0);
            return state;
        }
        private int GetShadowState()
        {
            int state = PlayerPrefs.GetInt("ShadowState", 0);
            return state;
        }
    }
}
