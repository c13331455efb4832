// Stand-in for NGUI's widgets and panels: UIRect, UIWidget and the sprite, texture and label widgets,
// UIFont and UIPanel. Nothing is drawn: a widget keeps what NGUI would draw from (text, sprite, font,
// depth, size, colour, alpha) and works out its size and corners as NGUI does, centred on its
// transform. A right anchor with a target moves the widget's right edge to that target's, plus absolute.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>What an edge is tied to: the same edge of the target, plus absolute pixels.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }

    public AnchorPoint rightAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }
    /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
    public abstract Vector3[] worldCorners { get; }
}

public class UIWidget : UIRect
{
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    int mWidth = 100, mHeight = 100;
    AspectRatioSource mKeep;
    float mAspect = 1f;

    public Color color { get; set; } = Color.white;
    public override float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    public int depth { get; set; }
    public Material material { get; set; }

    // With a locked aspect ratio one side follows the other; while free, the ratio follows the size.
    public AspectRatioSource keepAspectRatio { get { return mKeep; } set { mKeep = value; } }
    public int width
    {
        get { return mWidth; }
        set { if (mKeep == AspectRatioSource.Free) Resize(value, mHeight); else Resize(value, Mathf.RoundToInt(value / mAspect)); }
    }
    public int height
    {
        get { return mHeight; }
        set { if (mKeep == AspectRatioSource.Free) Resize(mWidth, value); else Resize(Mathf.RoundToInt(value * mAspect), value); }
    }
    public void SetDimensions(int w, int h)
    {
        if (mKeep == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / mAspect);
        else if (mKeep == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * mAspect);
        Resize(w, h);
    }
    void Resize(int w, int h)
    {
        mWidth = Mathf.Max(2, w);
        mHeight = Mathf.Max(2, h);
        if (mKeep == AspectRatioSource.Free) mAspect = mWidth / (float)mHeight;
    }

    /// <summary>Sets the size to the art's own size (in the subclasses) and puts the widget on whole pixels.</summary>
    public virtual void MakePixelPerfect() { RoundPosition(); }
    void RoundPosition()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
    internal void SetNativeSize(float w, float h)
    {
        AspectRatioSource keep = mKeep;
        mKeep = AspectRatioSource.Free;
        Resize(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
        mKeep = keep;
        RoundPosition();
    }

    Vector3[] LocalCorners()
    {
        float x = mWidth * 0.5f, y = mHeight * 0.5f;
        return new[] { new Vector3(-x, -y), new Vector3(-x, y), new Vector3(x, y), new Vector3(x, -y) };
    }
    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = LocalCorners();
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }
    public Vector3 worldCenter { get { return transform.TransformPoint(Vector3.zero); } }
    /// <summary>The widget's box in its own local space.</summary>
    public Bounds CalculateBounds()
    {
        Vector3[] c = LocalCorners();
        var b = new Bounds(c[0], Vector3.zero);
        b.Encapsulate(c[2]);
        return b;
    }

    // The right edge follows the anchor target's right edge, plus absolute pixels; the left edge stays.
    void Update()
    {
        Transform target = rightAnchor?.target;
        Transform parent = transform.parent;
        if (target == null || parent == null) return;
        Vector3[] tc = target.GetComponent<UIRect>() is UIRect r ? r.worldCorners : new[] { target.position, target.position, target.position, target.position };
        float edge = parent.InverseTransformPoint(tc[2]).x + rightAnchor.absolute;
        Vector3 p = transform.localPosition;
        float scale = transform.localScale.x == 0f ? 1f : transform.localScale.x;
        float myLeft = p.x - mWidth * 0.5f * scale;
        int w = Mathf.Max(2, Mathf.RoundToInt((edge - myLeft) / scale));
        if (w == mWidth) return;
        Resize(w, mKeep == AspectRatioSource.Free ? mHeight : Mathf.RoundToInt(w / mAspect));
        transform.localPosition = new Vector3(myLeft + mWidth * 0.5f * scale, p.y, p.z);
    }
}

/// <summary>The sprite-like widgets' base.</summary>
public class UIBasicSprite : UIWidget { }

/// <summary>A sprite out of an atlas, by name. There are no atlases here, so its size is the one it was given.</summary>
public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

/// <summary>A widget that shows a Unity Sprite; pixel-perfect means the sprite's own size.</summary>
public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
    public override void MakePixelPerfect()
    {
        if (sprite2D != null) SetNativeSize(sprite2D.rect.width, sprite2D.rect.height);
        else base.MakePixelPerfect();
    }
}

/// <summary>A widget that shows a texture.</summary>
public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}

/// <summary>A bitmap font (a prefab in NGUI). There are no glyphs here: labels measure text by their font size.</summary>
public class UIFont : MonoBehaviour { }

/// <summary>
/// A text widget. Its printed size is measured with every character half the font size wide and each
/// line the font size high plus spacingY; NGUI's [rrggbb], [-], [b]... markup is not counted. Unless it
/// resizes freely, the text wraps at the widget's width, keeps at most maxLineCount lines (0: any)
/// and shrinks to fit the height; resizing freely makes the widget the size of its text.
/// </summary>
public class UILabel : UIWidget
{
    public enum Effect { None }
    public enum Overflow { ShrinkContent, ResizeFreely }

    static readonly Regex markup = new Regex(@"\[(?:[0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?|-|/?[bisu]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

    string mText = "";
    int mFontSize = 16;
    Overflow mOverflow;
    int mMaxLineCount;
    int mSpacingY;

    public Effect effectStyle;
    public Color effectColor = Color.black;

    public string text { get { return mText; } set { mText = value ?? ""; Refit(); } }
    public UIFont bitmapFont { get; set; }
    public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Max(1, value); Refit(); } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; Refit(); } }
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(0, value); Refit(); } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; Refit(); } }

    public Vector2 printedSize
    {
        get
        {
            if (mText.Length == 0) return Vector2.zero;
            List<string> lines = Lines();
            float glyph = mFontSize * 0.5f, w = 0f;
            foreach (string line in lines) w = Mathf.Max(w, line.Length * glyph);
            float h = lines.Count * mFontSize + (lines.Count - 1) * mSpacingY;
            if (mOverflow == Overflow.ShrinkContent && h > height) { float s = height / h; w *= s; h = height; }
            return new Vector2(w, Mathf.Max(0f, h));
        }
    }

    List<string> Lines()
    {
        var lines = new List<string>();
        int perLine = Mathf.Max(1, Mathf.FloorToInt(width / (mFontSize * 0.5f)));
        foreach (string raw in markup.Replace(mText, "").Replace("\r", "").Split('\n'))
        {
            if (mOverflow == Overflow.ResizeFreely || raw.Length <= perLine) { lines.Add(raw); continue; }
            var line = new StringBuilder();
            foreach (string word in raw.Split(' '))
            {
                string w = word;
                if (line.Length > 0 && line.Length + 1 + w.Length > perLine) { lines.Add(line.ToString()); line.Clear(); }
                while (w.Length > perLine) { lines.Add(w.Substring(0, perLine)); w = w.Substring(perLine); }
                if (line.Length > 0) line.Append(' ');
                line.Append(w);
            }
            lines.Add(line.ToString());
        }
        if (mMaxLineCount > 0 && lines.Count > mMaxLineCount) lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
        return lines;
    }

    void Refit()
    {
        if (mOverflow != Overflow.ResizeFreely) return;
        Vector2 size = printedSize;
        SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
    }
}

/// <summary>
/// A panel: the depth and alpha of the widgets under it, and for a scroll view the clip region, whose
/// offset moves opposite to the panel so that the region stays where it is while the content scrolls.
/// There is no screen here to give the region a size: its corners meet at its centre.
/// </summary>
public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get; set; }
    public Vector2 clipOffset { get; set; }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3 centre = transform.TransformPoint(clipOffset.x, clipOffset.y, 0f);
            return new[] { centre, centre, centre, centre };
        }
    }
}
