using System;
using UnityEngine;

/// <summary>
/// Tweens the anchored position of this object's RectTransform from 'from' to 'to': the UI version
/// of TweenPosition. Forward goes to 'to', reverse back to 'from'.
/// </summary>
public class TweenPositionUI : UITweener
{
    public Vector2 from;
    public Vector2 to;

    RectTransform mRect;

    RectTransform cachedRect
    {
        get
        {
            if (mRect == null) mRect = GetComponent<RectTransform>();
            return mRect;
        }
    }

    /// <summary>
    /// The anchored position the tween has set.
    /// </summary>
    public Vector2 value
    {
        get { return cachedRect.anchoredPosition; }
        set { cachedRect.anchoredPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Vector2.LerpUnclamped(from, to, factor);
    }

    /// <summary>
    /// The tween starts from where the object stands now.
    /// </summary>
    public void SetStartToCurrentValue()
    {
        from = value;
    }

    public void AddOnFinished(EventDelegate del)
    {
        onFinished.Add(del);
    }

    public void AddOnFinished(Action callback)
    {
        EventDelegate.Add(onFinished, callback);
    }
}
