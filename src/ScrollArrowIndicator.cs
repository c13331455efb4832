using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an arrow at each end of a vertical scroll list while more items lie past that end.
/// </summary>
public class ScrollArrowIndicator : MonoBehaviour
{
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] GameObject arrowUp;
    [SerializeField] GameObject arrowDown;

    // How far from an end (in normalized position) still counts as at the end.
    const float END_MARGIN = 0.01f;

    void LateUpdate()
    {
        ArrowUpdate();
    }

    /// <summary>
    /// Shows the arrows for the list's current content and scroll position.
    /// </summary>
    public void ArrowUpdate()
    {
        RectTransform view = (RectTransform)scrollRect.transform;
        bool scrolls = scrollRect.content != null && scrollRect.content.rect.height > view.rect.height;
        float position = scrollRect.verticalNormalizedPosition;
        arrowUp.SetActive(scrolls && position < 1f - END_MARGIN);
        arrowDown.SetActive(scrolls && position > END_MARGIN);
    }
}
