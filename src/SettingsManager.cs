using System;
using UnityEngine;
using UnityEngine.Rendering;

using lanvarex.ui;

namespace lanvarex
{
    /// <summary>
    /// Responder for SettingsAction. Sound and shadows are kept in PlayerPrefs ("SoundState",
    /// "ShadowState"; 0 on, 1 off), applied at once and sent to the Settings and Pause panels.
    /// </summary>
    public class SettingsManager : ManagerBase
    {
        public UIManager uiManager;
        public string supportEmail = "support@example.com";

        public override void PerformAction(object action, ActionParamsBase actionParams)
        {
            base.PerformAction(action, actionParams);
            PerformAction((SettingsAction)action);
        }

        private void PerformAction(SettingsAction action)
        {
            switch (action)
            {
                case SettingsAction.ToggleSound:
                    int sound = Toggle("SoundState");
                    AudioListener.volume = sound == 0 ? 1f : 0f;
                    uiManager.UpdateUIValue(new UIValue<SoundState> { Type = UIValueType.SoundState, Value = (SoundState)sound });
                    break;
                case SettingsAction.ToggleShadows:
                    int shadow = Toggle("ShadowState");
                    ApplyShadows(shadow);
                    uiManager.UpdateUIValue(new UIValue<ShadowState> { Type = UIValueType.ShadowState, Value = (ShadowState)shadow });
                    break;
                // Sent when a game scene has loaded, so its renderers follow the stored choice.
                case SettingsAction.SetShadows:
                    ApplyShadows(PlayerPrefs.GetInt("ShadowState", 0));
                    break;
                case SettingsAction.EmailUs:
                    Application.OpenURL("mailto:" + supportEmail + "?subject=" + Uri.EscapeDataString("Feedback " + Application.version));
                    break;
            }
        }

        /// <summary>
        /// Flips the stored state between 0 and 1 and saves it, so it holds after a restart.
        /// </summary>
        private int Toggle(string key)
        {
            int state = PlayerPrefs.GetInt(key, 0) == 0 ? 1 : 0;
            PlayerPrefs.SetInt(key, state);
            PlayerPrefs.Save();
            RALRIROUtils.Log(key + ": " + state, RALRIROColor.white);
            return state;
        }

        private void ApplyShadows(int state)
        {
            bool on = state == 0;
            foreach (Renderer renderer in FindObjectsOfType<Renderer>())
            {
                renderer.shadowCastingMode = on ? ShadowCastingMode.On : ShadowCastingMode.Off;
                renderer.receiveShadows = on;
            }
        }

        public override Type GetActionType()
        {
            return typeof(SettingsAction);
        }
    }
}
