using TMPro;
using UnityEngine;

/// <summary>
/// A help arrow for Unity UI objects: it stands on one side of its target's rectangle, points at
/// it, and may carry a text.
/// </summary>
public class UITip : MonoBehaviour
{
    /// <summary>
    /// The arrow's picture, drawn pointing left; it is turned to point at the target.
    /// </summary>
    public RectTransform arrow;
    public TextMeshProUGUI label;

    /// <summary>
    /// Puts a tip made from tipPrefab on the dir side of parent. An empty text hides the label.
    /// </summary>
    public static UITip PutTipNewUI(RectTransform parent, GameObject tipPrefab, ArrowUITip.Direction dir, string text)
    {
        GameObject tipObject = Instantiate(tipPrefab, parent);
        UITip tip = tipObject.GetComponent<UITip>();
        tip.Initialize(parent, dir, text);
        return tip;
    }

    private void Initialize(RectTransform parent, ArrowUITip.Direction dir, string text)
    {
        Vector2 side = ArrowUITip.Side(dir);
        RectTransform rect = GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.anchoredPosition = new Vector2(side.x * parent.rect.width / 2f, side.y * parent.rect.height / 2f);
        (arrow != null ? arrow : rect).localEulerAngles = new Vector3(0f, 0f, ArrowUITip.Angle(dir));
        if (label != null)
        {
            label.gameObject.SetActive(!string.IsNullOrEmpty(text));
            label.text = text;
        }
    }

    /// <summary>
    /// Removes the tip after delay seconds (0: at the end of this frame).
    /// </summary>
    public void DestroyHelpArrow(float delay)
    {
        Destroy(gameObject, delay);
    }
}
