using TMPro;
using UnityEngine;

/// <summary>
/// The Unity UI tooltip: one at a time, above the object it tells about, for lifeTime seconds.
/// Scrolling and closing windows hide it.
/// </summary>
public class TipWindowUI : MonoBehaviour
{
    private static TipWindowUI current;

    public TextMeshProUGUI label;
    public float lifeTime = 3f;

    private GameObject caller;

    /// <summary>
    /// Shows the tip (made from tipPrefab) with message above target, in place of any tip shown
    /// before. It goes under the target's root, so that no scroll view clips it.
    /// </summary>
    public static TipWindowUI ShowTip(RectTransform target, string message, GameObject tipPrefab)
    {
        OnDestroyTip(null);
        GameObject tipObject = Instantiate(tipPrefab, target.root);
        TipWindowUI tip = tipObject.GetComponent<TipWindowUI>();
        tip.caller = target.gameObject;
        tip.label.text = message;
        RectTransform rect = tipObject.GetComponent<RectTransform>();
        rect.localScale = Vector3.one;
        rect.position = target.position;
        rect.anchoredPosition += new Vector2(0f, target.rect.height / 2f);
        Destroy(tipObject, tip.lifeTime);
        current = tip;
        return tip;
    }

    public static bool IsShownFor(GameObject target)
    {
        return current != null && current.caller == target;
    }

    /// <summary>
    /// Hides the shown tip, unless it is the tip of keepFor (null hides any).
    /// </summary>
    public static void OnDestroyTip(GameObject keepFor)
    {
        if (current == null || (keepFor != null && current.caller == keepFor))
        {
            return;
        }
        Destroy(current.gameObject);
        current = null;
    }
}
