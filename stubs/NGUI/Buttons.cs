// Stand-in for NGUI's UIButtonColor and UIButton. The button tints its target widget when pressed or
// disabled and, when clicked while enabled, runs its onClick delegates with UIButton.current set to
// it. Disabling it turns its collider off, so UICamera.Tap doesn't reach it (without a collider, the
// button keeps that state itself).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    protected enum State { Normal, Pressed, Disabled }

    /// <summary>The object whose widget shows the button's state; the button itself unless set.</summary>
    public GameObject tweenTarget;

    Color mDefaultColor, mPressed = new Color(183 / 255f, 163 / 255f, 123 / 255f), mDisabled = Color.gray;
    bool mInitDone;
    protected State mState;

    void Awake() { Init(); }

    protected void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget w = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = w != null ? w.color : Color.white;
        OnInit();
    }
    protected virtual void OnInit() { }

    protected virtual bool Usable { get { return enabled; } }

    protected virtual void OnPress(bool isPressed)
    {
        if (Usable) SetState(isPressed ? State.Pressed : State.Normal);
    }

    protected virtual void SetState(State state)
    {
        Init();
        mState = state;
        UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
        if (w == null) return;
        Color c = state == State.Pressed ? mPressed : state == State.Disabled ? mDisabled : mDefaultColor;
        c.a = mDefaultColor.a;
        w.color = c;
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormalSprite;
    bool mColliderOn = true;    // for a button with no collider

    protected override void OnInit()
    {
        UISprite s = tweenTarget.GetComponent<UISprite>();
        if (mNormalSprite == null && s != null) mNormalSprite = s.spriteName;
    }

    protected override bool Usable { get { return isEnabled; } }
    internal bool Hittable { get { Collider c = GetComponent<Collider>(); return c != null ? c.enabled : mColliderOn; } }

    /// <summary>Whether the button takes taps; off, it shows its disabled state.</summary>
    public bool isEnabled
    {
        get { return enabled && Hittable; }
        set
        {
            if (Hittable == value) return;
            Collider c = GetComponent<Collider>();
            if (c != null) c.enabled = value; else mColliderOn = value;
            SetState(value ? State.Normal : State.Disabled);
        }
    }

    /// <summary>The sprite the target shows in the normal state.</summary>
    public string normalSprite
    {
        get { Init(); return mNormalSprite; }
        set
        {
            Init();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    // Only the normal sprite is known here, so every state shows it.
    protected override void SetState(State state)
    {
        base.SetState(state);
        SetSprite(mNormalSprite);
    }

    void SetSprite(string name)
    {
        UISprite s = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
        if (s != null && !string.IsNullOrEmpty(name)) s.spriteName = name;
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
