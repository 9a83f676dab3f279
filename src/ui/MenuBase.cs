/*
 * Base for menu screens. Show activates the object and bounces panel from hiddenPosition to
 * visiblePosition and visibleScale over 0.2 seconds, and Hide runs the reverse. Subclasses supply
 * OnButtonClick and can override UpdateUIValue. The tweens move panel rather than this object, so
 * panel must be set.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public abstract class MenuBase : MonoBehaviour, IMenu
    {
        public Vector3 hiddenPosition;
        public Vector3 hiddenScale;
        public Vector3 visiblePosition;
        public Vector3 visibleScale;
        public MenuId menuId;
        public UIManager uiManager;
        public GameObject panel;
        public bool flyOut;
        public bool noHistory;
        /// <summary>
        /// Hide sets this and Show clears it, so PanelAnimFinished reports only when a hide
        /// animation ends.
        /// </summary>
        bool hiding;
        
        protected MenuBase()
        {
        }

        public virtual void Show()
        {
            NGUITools.SetActive(gameObject, true);
            hiding = false;

            TweenScale scale = TweenScale.Begin(panel, 0.20f, visibleScale);
            scale.method = UITweener.Method.BounceIn;

            TweenPosition pos = TweenPosition.Begin(panel, 0.20f, new Vector3(0, 0, 0));
            pos.from = hiddenPosition;
            pos.to = visiblePosition;
            pos.method = UITweener.Method.BounceIn;
        }

        public abstract void OnButtonClick(MenuButtonId buttonId, GameObject button);

        public virtual void UpdateUIValue<T>(UIValue<T> uiValue)
        {
        }

        public virtual void Hide()
        {
            hiding = true;
            TweenScale scale = TweenScale.Begin(panel, 0.20f, hiddenScale);
            scale.method = UITweener.Method.BounceIn;

            TweenPosition pos = TweenPosition.Begin(panel, 0.20f, new Vector3(0, 0, 0));
            // The end of the position tween, not the scale tween, triggers PanelAnimFinished.
            EventDelegate.Add(pos.onFinished, PanelAnimFinished);
            pos.from = visiblePosition;
            pos.to = hiddenPosition;
            pos.method = UITweener.Method.BounceIn;
            Debug.Log("[ralriro] Hide called: " + menuId);
        }

        public void PanelAnimFinished()
        {
            if (hiding)
            {
                // What happens after the hide animation is left to the UI manager.
                uiManager.OnMenuHideAnimFinished();
            }
        }
    }
}
