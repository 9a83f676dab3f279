/*
 * Turns a click on an NGUI button into a call on its menu. Start gives the button a click sound
 * and a 1.15 press scale, then finds the nearest MenuBase on this object or its parents. Using
 * that menu's menuId, it reassigns menu to the matching concrete component on the same object.
 * OnClick, which NGUI sends on a click, then passes buttonId and this object to
 * menu.OnButtonClick.
 */
using UnityEngine;

namespace lanvarex.ui
{
    /// <summary>
    /// These required components provide the sound and scale components that Start configures, plus
    /// the collider that clicks need.
    /// </summary>
    [RequireComponent(typeof(UIButton))]
    [RequireComponent(typeof(UIPlaySound))]
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(UIButtonScale))]
    public class MenuButton : MonoBehaviour
    {
        public MenuBase menu;
        public MenuButtonId buttonId;

        void Start()
        {
            UIPlaySound sound = GetComponentInChildren<UIPlaySound>();
            // Loaded from a Resources folder at runtime; each button's Start sets its own clip
            // this way.
            sound.audioClip = Resources.Load("Sounds/ClickAudio") as AudioClip;

            // set scale animaton
            UIButtonScale buttonScale = GetComponentInChildren<UIButtonScale>();
            buttonScale.pressed = new Vector3(1.15f, 1.15f, 1.15f);
            buttonScale.tweenTarget = transform;

            // find menubase
            MenuBase mb = GetComponentInParent<MenuBase>();
            // An id missing from this switch leaves menu at its inspector value; OnlineGame and
            // FacebookPanel both resolve to FBPanel.
            switch (mb.menuId)
            {
                case MenuId.Main:
                    this.menu = mb.gameObject.GetComponent<MainMenu>();
                    break;
                case MenuId.Help:
                    this.menu = mb.gameObject.GetComponent<HelpPanel>();
                    break;
                case MenuId.More:
                    this.menu = mb.gameObject.GetComponent<MoreMenu>();
                    break;
                case MenuId.Game:
                    this.menu = mb.gameObject.GetComponent<GamePanel>();
                    break;
                case MenuId.OnlineGame:
                    this.menu = mb.gameObject.GetComponent<FBPanel>();
                    break;
                case MenuId.EndGame:
                    this.menu = mb.gameObject.GetComponent<EndGamePanel>();
                    break;
                case MenuId.FacebookPanel:
                    this.menu = mb.gameObject.GetComponent<FBPanel>();
                    break;
                case MenuId.Account:
                    this.menu = mb.gameObject.GetComponent<AccountPanel>();
                    break;
                case MenuId.Customize:
                    this.menu = mb.gameObject.GetComponent<CustomizePanel>();
                    break;
                case MenuId.Pause:
                    this.menu = mb.gameObject.GetComponent<PausePanel>();
                    break;
                case MenuId.Alert:
                    this.menu = mb.gameObject.GetComponent<AlertPanel>();
                    break;
                case MenuId.Settings:
                    this.menu = mb.gameObject.GetComponent<SettingsPanel>();
                    break;
                case MenuId.Dialogue:
                    this.menu = mb.gameObject.GetComponent<DialogueBase>();
                    break;
                case MenuId.Ticker:
                    this.menu = mb.gameObject.GetComponent<TickerPanel>();
                    break;
            }

            // Reads menu.menuId, so menu must be non-null at this point.
            Debug.Log("[RALRIRO-Core] This MenuBase: " + this.menu.menuId);
        }

        void OnClick()
        {
            menu.OnButtonClick(buttonId, this.gameObject);   
        }
    }

}
