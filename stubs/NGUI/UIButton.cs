// Stand-in for NGUI's buttons (UIButtonColor, UIButton, UIButtonScale, UIPlaySound): state, colours, sprite and the onClick list.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    [SerializeField] Color mDefaultColor = Color.white;
    [SerializeField] bool mHasDefault;
    [SerializeField] State mState = State.Normal;

    public State state { get { return mState; } set { SetState(value, false); } }

    protected GameObject TargetObject { get { return tweenTarget != null ? tweenTarget : gameObject; } }

    protected UIWidget TargetWidget { get { return TargetObject.GetComponent<UIWidget>(); } }

    // The target widget's colour when first asked, unless set.
    public Color defaultColor
    {
        get
        {
            if (!mHasDefault)
            {
                UIWidget w = TargetWidget;
                if (w != null) mDefaultColor = w.color;
                mHasDefault = true;
            }
            return mDefaultColor;
        }
        set { mDefaultColor = value; mHasDefault = true; }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    // Sets the state and gives the target widget that state's colour (immediately; nothing is animated).
    public virtual void SetState(State state, bool instant)
    {
        Color c = state == State.Hover ? hover : state == State.Pressed ? pressed
            : state == State.Disabled ? disabledColor : defaultColor;
        mState = state;
        UIWidget w = TargetWidget;
        if (w != null) w.color = c;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite;

    // Enabled while the behaviour and its collider (if any) are enabled; disabling also greys the button.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value; else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    // The sprite shown in the normal state; read from the target sprite until set.
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null)
            {
                UISprite sp = TargetObject.GetComponent<UISprite>();
                if (sp != null) mNormalSprite = sp.spriteName;
            }
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            UISprite sp = TargetObject.GetComponent<UISprite>();
            if (sp != null && state == State.Normal) sp.spriteName = value;
        }
    }

    // Received as the "OnClick" message (sent by the host, as NGUI's camera does): runs onClick while enabled.
    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;
}

public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public float pitch = 1f;
}
