// Stand-in for NGUI's UISlider, UIScrollView, UIDragScrollView and UIRoot: slider value with onChange, scroll view offset.
using System.Collections.Generic;
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    // Clamped to 0..1; a change runs onChange with current set to this slider.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            UISlider prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    // Moves the view's content by a world-space offset.
    public void MoveAbsolute(Vector3 absolute)
    {
        transform.position = transform.position + absolute;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}
