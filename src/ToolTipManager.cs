using UnityEngine;

/// <summary>
/// Shows tooltips: a material's name and description, or a given message, next to the object
/// that was pressed. A tip lives for showTime seconds of unpressed time, then fades out.
/// </summary>
public class ToolTipManager : MonoBehaviour
{
    private static ToolTipManager _instance;

    public static ToolTipManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ToolTipManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The lifetime of the next tips, in seconds; callers set it before showing one.
    /// </summary>
    public float showTime = 2f;

    /// <summary>
    /// The tip's prefab: a ToolTipWindow.
    /// </summary>
    public GameObject toolTipPrefab;

    private const int DEFAULT_LINE_LENGTH = 16;

    private ToolTipWindow lastTip;

    /// <summary>
    /// The tip of a material: with needDescription its title heads its description, otherwise
    /// the tip is its title alone.
    /// </summary>
    public ToolTipWindow ShowToolTipBySidAuto(GameObject window, GameObject caller, string sid, Vector2 parentSize,
        Vector2 offset, bool needDescription, int lineLength = DEFAULT_LINE_LENGTH, float scale = 1f, bool closePrevious = false)
    {
        string title = Locale.__e("storage:" + sid + ":title");
        if (needDescription)
        {
            return Show(window, caller, title, Locale.__e("storage:" + sid + ":description"), parentSize, offset, lineLength, scale, closePrevious);
        }
        return Show(window, caller, null, title, parentSize, offset, lineLength, scale, closePrevious);
    }

    /// <summary>
    /// The tip of a material's description alone.
    /// </summary>
    public ToolTipWindow ShowToolTipBySidAutoDescription(GameObject window, GameObject caller, string sid, Vector2 parentSize, Vector2 offset)
    {
        return Show(window, caller, null, Locale.__e("storage:" + sid + ":description"), parentSize, offset, DEFAULT_LINE_LENGTH, 1f, false);
    }

    /// <summary>
    /// A tip with the given message; withTitle keeps the tip window's own title above it.
    /// </summary>
    public ToolTipWindow ShowToolTipMessage(GameObject window, GameObject caller, string message, Vector2 parentSize,
        Vector2 offset, bool withTitle, bool closePrevious = false)
    {
        ToolTipWindow tip = Show(window, caller, null, message, parentSize, offset, DEFAULT_LINE_LENGTH, 1f, closePrevious);
        if (withTitle)
        {
            NGUITools.SetActive(tip.titleText.gameObject, true);
        }
        return tip;
    }

    /// <summary>
    /// Puts the tip under window (so no scroll view clips it), at the caller's place plus offset.
    /// A null title hides the title label.
    /// </summary>
    private ToolTipWindow Show(GameObject window, GameObject caller, string title, string text, Vector2 parentSize,
        Vector2 offset, int lineLength, float scale, bool closePrevious)
    {
        if (closePrevious && lastTip != null)
        {
            lastTip.DestroyTip();
        }

        Vector3 pos = window.transform.InverseTransformPoint(caller.transform.position) + new Vector3(offset.x, offset.y, 0f);
        ToolTipWindow tip = (ToolTipWindow)Tip.PutTipUI(window, toolTipPrefab, "parSize", parentSize, "pos", pos);
        tip.SetLifeTime(showTime);
        tip.SetLineLength(lineLength);
        tip.SetText(text);
        tip.Text = text;
        NGUITools.SetActive(tip.titleText.gameObject, title != null);
        if (title != null)
        {
            tip.titleText.text = title;
        }
        tip.transform.localScale = new Vector3(scale, scale, 1f);
        lastTip = tip;
        return tip;
    }
}
