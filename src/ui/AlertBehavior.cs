/*
 * Animates a standalone alert object in and out with NGUI tweens lasting 0.2 seconds, using the
 * inspector-set hidden and visible positions and scales. Show activates the object and bounces it
 * into place. Slide eases it in but leaves its scale alone. Hide bounces it out and then destroys
 * the object.
 */
using UnityEngine;

namespace lanvarex.ui
{
    public class AlertBehavior : MonoBehaviour
    {
        public Vector3 hiddenPosition;
        public Vector3 hiddenScale;
        public Vector3 visiblePosition;
        public Vector3 visibleScale;
        public UILabel messageLabel;

        public virtual void Show()
        {
            NGUITools.SetActive(gameObject, true);

            TweenScale scale = TweenScale.Begin(gameObject, 0.20f, visibleScale);
            scale.method = UITweener.Method.BounceIn;

            // Begin is given a zero target only to obtain the tweener; from and to are then
            // overwritten so the move starts at hiddenPosition.
            TweenPosition pos = TweenPosition.Begin(gameObject, 0.20f, new Vector3(0, 0, 0));
            pos.from = hiddenPosition;
            pos.to = visiblePosition;
            pos.method = UITweener.Method.BounceIn;
        }

        public virtual void Hide()
        {
            TweenScale scale = TweenScale.Begin(gameObject, 0.20f, hiddenScale);
            scale.method = UITweener.Method.BounceIn;

            TweenPosition pos = TweenPosition.Begin(gameObject, 0.20f, new Vector3(0, 0, 0));
            // The callback fires when the position tween ends, so the object is destroyed only
            // after it has slid out.
            EventDelegate.Add(pos.onFinished, PanelAnimFinished);
            pos.from = visiblePosition;
            pos.to = hiddenPosition;
            pos.method = UITweener.Method.BounceIn;
        }

        public virtual void Slide()
        {
            TweenPosition pos = TweenPosition.Begin(gameObject, 0.20f, new Vector3(0, 0, 0));
            pos.from = hiddenPosition;
            pos.to = visiblePosition;
            pos.method = UITweener.Method.EaseIn;
        }

        public void PanelAnimFinished()
        {
            Destroy(gameObject);
        }
    }

}
