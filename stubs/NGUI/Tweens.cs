// Stand-in for NGUI's tweens: UITweener runs a factor from 0 to 1 (or back) over `duration` seconds of
// the simulated clock, after `delay`, once, looping or ping-ponging, and each frame sets its value
// there between `from` and `to`; a tween played once turns itself off at the end and runs onFinished.
// TweenScale drives the local scale, TweenAlpha the alpha of the object's widget or panel (or of the
// first one under it), TweenPosition the local position.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    [NonSerialized] bool mStarted;
    [NonSerialized] float mStartTime, mFactor;
    [NonSerialized] float mDirection = 1f;

    void Update()
    {
        if (!mStarted) { mStarted = true; mStartTime = Time.time + delay; }
        if (Time.time < mStartTime) return;
        mFactor += (duration > 0f ? 1f / duration : 1000f) * mDirection * Time.deltaTime;
        if (style == Style.Loop && (mFactor > 1f || mFactor < 0f)) mFactor -= Mathf.Floor(mFactor);
        else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f))
        {
            float over = mFactor > 1f ? mFactor - 1f : -mFactor;
            over -= Mathf.Floor(over);
            mFactor = mFactor > 1f ? 1f - over : over;
            mDirection = -mDirection;
        }
        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
        else Sample(mFactor, false);
    }

    public void Play(bool forward = true)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled) mStarted = false;
        enabled = true;
    }
    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    /// <summary>Back to the start of the way it plays (from, or to when playing in reverse), to play again.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }
    /// <summary>To the end of the way it plays.</summary>
    public void ResetToEnding()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 0f : 1f;
        Sample(mFactor, false);
    }

    /// <summary>Sets the value at that point of the tween (0 is from, 1 is to).</summary>
    public void Sample(float factor, bool isFinished) { OnUpdate(Mathf.Clamp01(factor), isFinished); }

    protected abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void OnUpdate(float f, bool isFinished) { transform.localScale = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    /// <summary>A spare position the game keeps with the tween; the tween doesn't use it.</summary>
    public Vector3 temp;
    protected override void OnUpdate(float f, bool isFinished) { transform.localPosition = Vector3.LerpUnclamped(from, to, f); }
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    UIRect Rect { get { return GetComponent<UIRect>() ?? GetComponentInChildren<UIRect>(true); } }
    /// <summary>The alpha the tween has set.</summary>
    public float value { get { UIRect r = Rect; return r != null ? r.alpha : 1f; } set { UIRect r = Rect; if (r != null) r.alpha = value; } }
    protected override void OnUpdate(float f, bool isFinished) { value = Mathf.LerpUnclamped(from, to, f); }
}
