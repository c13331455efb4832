using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows its message in a tooltip when its UI object is tapped; a second tap hides it. Disabled,
/// or with no message, it shows nothing.
/// </summary>
public class TipCollider : MonoBehaviour, IPointerClickHandler
{
    public string message;
    /// <summary>
    /// The tooltip's prefab, a TipWindowUI.
    /// </summary>
    public GameObject tipPrefab;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!enabled || string.IsNullOrEmpty(message))
        {
            return;
        }
        if (TipWindowUI.IsShownFor(gameObject))
        {
            TipWindowUI.OnDestroyTip(null);
            return;
        }
        TipWindowUI.ShowTip(GetComponent<RectTransform>(), message, tipPrefab);
    }
}
