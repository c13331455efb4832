/*
 * Mouse input handler that detects a click on a zone and calls HighlightZone(false) on its
 * CSHighlighterController when the button is released without a drag. On press it casts a 2D ray
 * against layer 11 and ignores the press when the pointer is over UI or when a 3D hit on layer 9
 * is tagged Lantern. A drag past the threshold marks a swipe and cancels the zone tap. ClickBlock
 * press and unpress events toggle a flag that suspends all checking; Init subscribes to them and
 * OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ZoneHighlighMouse : IZoneHightlighInput
{
    private Ray ray;
    private CSHighlighterController highlightedZone;

    private bool blockRaycast;
    private bool isSwape;

    private const float maxSwipe = 200.0f;
    private Vector3 firstTouch;
    private bool touchZone;

    private LayerMask fog;

    public ZoneHighlighMouse()
    {
    }

    public void CheckInput()
    {
        if (blockRaycast)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            firstTouch = Input.mousePosition;
            isSwape = false;

            ray = Camera.main.ScreenPointToRay(firstTouch);

            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity, fog);

            if (hit && !EventSystem.current.IsPointerOverGameObject())
            {
                RaycastHit hit2;
                if (Physics.Raycast(ray, out hit2, Mathf.Infinity, (1 << 9)))
                {
                    if (hit2.collider.gameObject.CompareTag("Lantern"))
                    {
                        return;
                    }
                }
                highlightedZone = hit.transform.gameObject.GetComponent<CSHighlighterController>();

                touchZone = true;
            }
        }

        if (Input.GetMouseButton(0))
        {
            Vector3 deltaTouch = Input.mousePosition - firstTouch;
            // The threshold is compared with a squared distance, so 200 means about 14 pixels: a
            // 10 by 10 drag gives exactly 200 and is not yet a swipe.
            if (maxSwipe < Vector3.SqrMagnitude(deltaTouch))
            {
                isSwape = true;
                touchZone = false;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            // After a swipe, touchZone is already false, and isSwape stays set until the next
            // press resets it.
            if (isSwape)
            {
                return;
            }

            if (touchZone)
            {
                highlightedZone.HighlightZone(false);
            }
            touchZone = false;
        }
    }

    public void Init()
    {
        ClickBlock.OnPressDelegate += BlockRaycast;
        ClickBlock.OnUnpressDelegate += UnblockRaycast;
        fog = 1 << 11;
        blockRaycast = false;
        isSwape = false;
    }

    public void OnDestroy()
    {
        ClickBlock.OnPressDelegate -= BlockRaycast;
        ClickBlock.OnUnpressDelegate -= UnblockRaycast;
    }

    public void BlockRaycast()
    {
        blockRaycast = true;
    }

    public void UnblockRaycast()
    {
        blockRaycast = false;
    }
}
