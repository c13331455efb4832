using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of the UI graphics (images and texts) on this object and its children from
/// 'from' to 'to': the UI version of TweenAlpha. Only alpha changes; each graphic keeps its RGB.
/// </summary>
public class TweenAlphaUI : UITweener
{
    [Range(0f, 1f)] public float from = 1f;
    [Range(0f, 1f)] public float to = 1f;

    Graphic[] mGraphics;

    Graphic[] graphics
    {
        get
        {
            if (mGraphics == null) mGraphics = GetComponentsInChildren<Graphic>(true);
            return mGraphics;
        }
    }

    /// <summary>
    /// The alpha of the first graphic; setting it sets every graphic's alpha.
    /// </summary>
    public float value
    {
        get { return graphics.Length > 0 ? graphics[0].color.a : 1f; }
        set
        {
            foreach (Graphic graphic in graphics)
            {
                if (graphic == null) continue;
                Color c = graphic.color;
                c.a = value;
                graphic.color = c;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.LerpUnclamped(from, to, factor);
    }
}
