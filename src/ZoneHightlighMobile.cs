/*
 * Touch input handler that CheckInput drives each frame, and it reads only the first touch. A tap
 * starts when a touch begins on a 2D collider in layer 9 or 11 that is not tagged Unit, is not
 * under UI and is not a 3D Lantern on layer 9; the hit object's CSHighlighterController is stored.
 * Moving past the swipe threshold cancels the tap, and ending a tap that stayed within it calls
 * HighlightZone(false) on that controller. Input is ignored while ClickBlock has signalled a press
 * or while WindowManager's queue is not empty. Any exception during the check is logged instead of
 * propagating.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ZoneHightlighMobile : IZoneHightlighInput
{
    private bool firstTouch;
    private Ray ray;

    private Vector2 firstTouchPosition;
    private const float maxSwipe = 200.0f;
    private CSHighlighterController highlightedZone;
    private bool touchZone;
    private bool canSwipe;
    private bool isMoved;

    private bool blockRaycast;
    private LayerMask fog;

    public ZoneHightlighMobile()
    {
    }

    public void Init()
    {
        ClickBlock.OnPressDelegate += BlockRaycast;
        ClickBlock.OnUnpressDelegate += UnblockRaycast;
        // Combines layers 11 and 9, i.e. 2048 + 512 = 2560, so the 2D ray on touch start can hit
        // either layer.
        fog = 1 << 11 | 1 << 9;
        firstTouch = true;
        touchZone = false;
        canSwipe = false;
        blockRaycast = false;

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

    public void CheckInput()
    {
        try
        {
            if (blockRaycast)
            {
                return;
            }

            // While the queue is not empty, a pending tap still gets HighlightZone(false) and is
            // then cleared, and no touch is processed this frame.
            if (!WindowManager.instance.IsQueueEmpty())
            {
                if (touchZone)
                {
                    if (highlightedZone != null)
                    {
                        highlightedZone.HighlightZone(false);
                    }
                    touchZone = false;
                }
                return;
            }

            if (Input.touchCount > 0)
            {
                // Only the first touch is read, so additional fingers have no effect.
                Touch touch = Input.touches[0];

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                    ray = Camera.main.ScreenPointToRay(touch.position);

                    RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity, fog);

                    if (hit && !EventSystem.current.IsPointerOverGameObject() && hit.transform.tag != "Unit")
                    {
                        RaycastHit hit2;
                        if (Physics.Raycast(ray, out hit2, Mathf.Infinity, (1 << 9)))
                        {
                            // A Lantern under the touch returns before any tap state is set, so no
                            // new tap starts.
                            if (hit2.collider.gameObject.CompareTag("Lantern"))
                            {
                                highlightedZone = null;
                                return;
                            }
                        }

                        canSwipe = true;
                        touchZone = true;
                        firstTouchPosition = touch.position;
                        // GetComponent returns null when the hit object has no controller, which
                        // is why later HighlightZone calls are null-checked.
                        highlightedZone = hit.transform.gameObject.GetComponent<CSHighlighterController>();
                        isMoved = false;
                    }
                    else
                    {
                        highlightedZone = null;
                    }
                    break;

                    case TouchPhase.Moved:
                    if (canSwipe)
                    {
                        // Uses the same squared-distance test as the mouse handler (over 200,
                        // about 14 pixels); clearing canSwipe makes the cancel happen only once
                        // per touch.
                        Vector3 deltaTouch = Input.touches[0].position - firstTouchPosition;
                        if (maxSwipe < Vector3.SqrMagnitude(deltaTouch))
                        {
                            touchZone = false;
                            canSwipe = false;
                            isMoved = true;
                        }
                    }
                    break;

                    case TouchPhase.Stationary:
                    break;

                    case TouchPhase.Ended:
                    // Ending a touch always stops swipe tracking; a tap still marked by touchZone
                    // then calls HighlightZone(false) if a controller was found.
                    canSwipe = false;
                    if (touchZone)
                    {
                        if (isMoved)
                        {
                            return;
                        }
                        if (highlightedZone != null)
                        {
                            highlightedZone.HighlightZone(false);
                        }
                        touchZone = false;
                    }
                    break;

                    case TouchPhase.Canceled:
                    break;

                    default:
                    break;
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }


}
