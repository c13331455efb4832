using UnityEngine;

/// <summary>
/// One element of a CarouselScroll. It registers itself in the carousel when enabled (its place in
/// productionItems is its itemNumber) and each frame works out its angle on the carousel's
/// ellipse from the grid's x: the picked place is at startGrad, and each element further right is
/// distanceBetweenElements degrees lower. Elements fade out past clampGrad; the picked one is
/// drawn larger.
/// </summary>
public class CarouselScrollItem : MonoBehaviour
{
    public int itemNumber;
    public float grad;
    public float pickedScale = 1.2f;

    private CarouselScroll carousel;
    private UIWidget widget;

    void OnEnable()
    {
        carousel = GetComponentInParent<CarouselScroll>();
        widget = GetComponent<UIWidget>();
        itemNumber = carousel.productionItems.Count;
        carousel.productionItems.Add(this);
        carousel.itemCount = carousel.productionItems.Count;
        carousel.itemNumber = carousel.itemCount;
        if (itemNumber == 0)
        {
            SetActive();
        }
    }

    void Update()
    {
        // The picked place is where MoveCarousel rests an element: elementDistance - 10 from the
        // grid's origin.
        float x = carousel.gridTransform.localPosition.x + itemNumber * carousel.elementDistance;
        float steps = (x - (carousel.elementDistance - 10f)) / carousel.elementDistance;
        grad = carousel.startGrad - steps * carousel.distanceBetweenElements;
        if (widget != null)
        {
            float outside = Mathf.Max(carousel.clampGrad.x - grad, grad - carousel.clampGrad.y, 0f);
            widget.alpha = Mathf.Clamp01(1f - outside / carousel.alphaStartDistance);
        }
    }

    /// <summary>
    /// Makes this the carousel's picked element and draws it larger than the others.
    /// </summary>
    public void SetActive()
    {
        carousel.pickedItem = this;
        carousel.pickedItemNumber = itemNumber;
        foreach (CarouselScrollItem item in carousel.productionItems)
        {
            item.transform.localScale = Vector3.one * (item == this ? pickedScale : 1f);
        }
    }
}
