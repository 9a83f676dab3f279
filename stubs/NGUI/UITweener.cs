// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenColor, TweenAlpha): run over frames, onFinished once per play.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }

    public static UITweener current;
    public Method method = Method.Linear;
    public float delay;
    public float duration = 1f;
    // True: runs on unscaled (real) time, as NGUI's tweens do by default.
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [SerializeField] float mFactor;
    [SerializeField] float mDirection = 1f;
    [SerializeField] bool mStarted;
    [SerializeField] float mStartTime;

    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    public float amountPerDelta { get { return duration > 0f ? mDirection / duration : 1000f * mDirection; } }

    void Update()
    {
        float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
            delta = 0f;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;
        if (duration <= 0f || (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            UITweener prev = current;
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = prev; }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Sample(float factor, bool isFinished)
    {
        float f = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: f = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f)); break;
            case Method.EaseOut: f = Mathf.Sin(0.5f * Mathf.PI * f); break;
            case Method.EaseInOut: f = f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI); break;
            case Method.BounceIn: f = 1f - Bounce(1f - f); break;
            case Method.BounceOut: f = Bounce(f); break;
        }
        OnUpdate(f, isFinished);
    }

    // A ball dropped on the floor: 0 at 0, bounces, settles at exactly 1 at 1.
    static float Bounce(float x)
    {
        if (x < 1f / 2.75f) return 7.5625f * x * x;
        if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return 7.5625f * x * x + 0.75f; }
        if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return 7.5625f * x * x + 0.9375f; }
        if (x >= 1f) return 1f;
        x -= 2.625f / 2.75f;
        return 7.5625f * x * x + 0.984375f;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// Unlike NGUI's Play, which also resets mStarted when it re-enables a stopped tween, this
    /// leaves mStarted as it was, so replaying after a finished play moves on the next Update with
    /// no new delay.
    /// </summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
    }

    public void PlayForward() { Play(true); }

    public void PlayReverse() { Play(false); }

    // Back to the start of the current direction, shown at once; the delay counts again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    // Finds or adds a T on go and restarts it forward from the beginning.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        // Differs from NGUI, whose Begin also clears onFinished and whose Tween*.Begin helpers
        // sample factor 1 and disable the tween when duration is 0 or less. Here onFinished keeps
        // its delegates. With no delay, a duration of 0 finishes on the first Update with factor 0
        // (delta is 0 on that frame), so the object is left at from and onFinished runs then.
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        return comp;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        return comp;
    }
}

// Tweens the colour of the widget on its object (or keeps the value itself when there is none).
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    [SerializeField] Color mColor = Color.white;

    public Color value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; mColor = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.value;
        comp.to = color;
        return comp;
    }
}

// Tweens the alpha of the widget on its object (or keeps the value itself when there is none).
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;
    [SerializeField] float mAlpha = 1f;

    public float value
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : mAlpha; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; mAlpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = from + (to - from) * factor; }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        comp.delay = delay;
        return comp;
    }
}
