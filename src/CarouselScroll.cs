/*
 * Drives a horizontal carousel by moving gridTransform along local x. A press stops any momentum
 * or running tween, dragging sets needTransform, and Update eases the grid toward it. On mouse
 * release the last sampled movement becomes momentum that decays each frame and then hands over to
 * ReturnCarousel, which tweens the grid with iTween. FixedUpdate watches which way the grid moves
 * and steps pickedItem when thresholds are crossed, while MoveLeft and MoveRight step it from the
 * arrows. productionItems is indexed by each item's itemNumber, so list position and itemNumber
 * have to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarouselScroll : MonoBehaviour
{
    private float gridStartX;
    [HideInInspector]
    public bool canScroll;
    public float elementDistance;
    public int elementToReturn;
    public float startGrad = 90f;
    public float ellipseCoefX = 1f;
    public float ellipseCoefY = 1f;
    public bool calculateXOffset = true;
    public bool calculateYOffset = true;
    public int itemCount;
    public int itemNumber;
    public Transform gridTransform;
    public Vector3 moveStartPos;
    public Vector3 clickPosition;
    public Vector3 offset;
    public Vector3 gridOffset;
    public float momentumCoef;
    public bool isMomentum;
    private Vector3 prevGridPosition;
    private float saveOffsetY;
    public bool isRightSide;
    public float distanceBetweenElements = 30f;
    public Vector3 needTransform;
    public bool holdCarousel;
    private int par;
    public float scrollCoef = 1f;
    public Vector2 nextScrollDistance = new Vector2(15f, 15f);
    public float alphaStartDistance = 10f;
    public UISprite arrowLeft;
    public UISprite arrowRight;
    public List<CarouselScrollItem> productionItems;
    public CarouselScrollItem pickedItem;
    public int pickedItemNumber;
    public Vector2 clampGrad = new Vector2(-60f, 240f);
    public Vector2 returnGrad = new Vector2(0f, 180f);
    public float offsetYmultCoef = 1f;
    public float momentumStrong = 1f;
    public bool IsActive = true;
    private float prevPosX;
    private bool moveRight;
    public bool moveByClick;
    
    void Awake()
    {
        holdCarousel = false;
        par = 0;
        productionItems = new List<CarouselScrollItem>();
        moveRight = true;
        moveByClick = false;
    }

    void Start()
    {
        gridStartX = gridTransform.localPosition.x;
        arrowLeft.GetComponent<UIButton>().tweenTarget = null;
        arrowRight.GetComponent<UIButton>().tweenTarget = null;
    }

    /// <summary>
    /// Selects the neighbouring item once the grid has moved past a threshold, but only on a frame
    /// that continues the previous direction; the first frame after a reversal only flips
    /// moveRight.
    /// </summary>
    void FixedUpdate()
    {
        if (gridTransform.localPosition.x < prevPosX) {
            if (moveRight) {
                // Example: elementDistance 100, picked item 2 and nextScrollDistance.x 15 give a
                // threshold of -115, so moving left to x -120 picks item 3 if itemCount is at
                // least 4.
                if (gridTransform.localPosition.x <= -(pickedItem.GetComponent<CarouselScrollItem>().itemNumber - 1) * elementDistance - nextScrollDistance.x && pickedItem.itemNumber + 1 <= itemCount - 1) {
                    pickedItem = productionItems[pickedItem.itemNumber + 1];
                    pickedItemNumber = pickedItem.itemNumber;
                    UpdateButton();
                    pickedItem.SetActive();
                }
            }
            else {
                moveRight = !moveRight;
            }
        }
        else if (gridTransform.localPosition.x > prevPosX) {
            if (!moveRight) {
                // Example: elementDistance 100, picked item 2 and nextScrollDistance.y 15 give 0 -
                // 15 - 10 = -25, so moving right past x -25 picks item 1; index 0 has no
                // predecessor to pick.
                if (gridTransform.localPosition.x > -(pickedItem.GetComponent<CarouselScrollItem>().itemNumber - 2) * elementDistance - nextScrollDistance.y - 10f && pickedItem.itemNumber - 1 >= 0) {
                    pickedItem = productionItems[pickedItem.itemNumber - 1];
                    pickedItemNumber = pickedItem.itemNumber;
                    UpdateButton();
                    pickedItem.SetActive();
                }
            }
            else {
                moveRight = !moveRight;
            }
        }
        prevPosX = gridTransform.localPosition.x;
    }

	void Update ()
    {
        if (!IsActive)
            return;
        // While held the grid closes 9 × deltaTime of the remaining gap each frame, about 15% per
        // frame at 60 fps.
        if (holdCarousel) {
            gridTransform.localPosition = new Vector3(Mathf.Lerp(gridTransform.localPosition.x, needTransform.x, 9f * Time.deltaTime), gridTransform.localPosition.y, 0f);
            if (Input.GetMouseButtonUp(0)) {
                holdCarousel = false;
                isMomentum = true;
                momentumCoef = 1f;
                // The release speed is the movement since prevGridPosition, which is sampled only
                // every second frame, scaled by momentumStrong.
                gridOffset = (gridTransform.localPosition - prevGridPosition) * momentumStrong;
            }
        }
        if (isMomentum) {
            // If the first or last item is already past its return angle, momentum stops at once
            // and the carousel returns.
            if (productionItems[0].grad < returnGrad.y || productionItems[productionItems.Count - 1].grad > returnGrad.x) {
                isMomentum = false;
                ReturnCarousel();
                return;
            }
            // Only half of gridOffset is applied per frame.
            gridTransform.localPosition += gridOffset / 2f;
            // Each frame the offset shrinks by a twentieth of itself times momentumCoef, e.g. 10
            // becomes 9.5 with coef 1, and momentum ends once it reaches 0.4; offsets from -0.4 up
            // to 0.2 take the other branch and end on the first frame.
            if (gridOffset.x > 0.2f) {
                gridOffset -= new Vector3(Mathf.Abs(gridOffset.x) / 20f * momentumCoef, 0f, 0f);
                if (gridOffset.x <= 0.4f) {
                    isMomentum = false;
                    ReturnCarousel();
                }
            }
            else {
                gridOffset += new Vector3(Mathf.Abs(gridOffset.x) / 20f * momentumCoef, 0f, 0f);
                if (gridOffset.x >= -0.4f) {
                    isMomentum = false;
                    ReturnCarousel();
                }
            }
            // momentumCoef grows with time, so the slowdown gets stronger the longer the glide
            // lasts.
            momentumCoef += Time.deltaTime;
        } else {
            // par alternates so prevGridPosition is refreshed only every other frame; sampling
            // pauses during momentum and while IsActive is false.
            if (par % 2 == 0) {
                prevGridPosition = gridTransform.localPosition;
                par = 0;
            }
        }
        par++;
    }

    void OnPress(bool isDown)
    {
        if (isDown) {
            holdCarousel = true;
            // Starting the target at the current position keeps the lerp from jumping, and
            // removing the iTween keeps a running return tween from fighting the drag.
            needTransform = gridTransform.localPosition;
            isMomentum = false;
            Destroy(gridTransform.GetComponent<iTween>());
        }
    }

    void OnDragStart()
    {
        saveOffsetY = 0f;
        clickPosition = Input.mousePosition;
        if (clickPosition.x >= Screen.width / 2f) {
            isRightSide = true;
        }
        else {
            isRightSide = false;
        }
        moveStartPos = gridTransform.localPosition;
    }

    void OnDrag()
    {
        // Mouse travel is measured in screen heights times scrollCoef; e.g. 200 px on a 1000 px
        // tall screen with scrollCoef 500 gives 100 local units.
        offset = (Input.mousePosition - clickPosition) / Screen.height * scrollCoef;
        if (!calculateXOffset) {
            offset.x = 0f;
        }
        if (calculateYOffset) {
            offset.y *= offsetYmultCoef;
        }
        else {
            offset.y *= 0f;
        }
        // On the right half, moving up scrolls left because offset.y is subtracted; on the left
        // half it is added, so moving up scrolls right.
        if (Input.mousePosition.x >= Screen.width / 2f) {
            if (!isRightSide) {
                // When the pointer crosses the middle, the vertical travel so far is folded into
                // saveOffsetY and clickPosition.y is reset, so the vertical part restarts from
                // zero under the new sign.
                saveOffsetY = offset.y - saveOffsetY;
                clickPosition.y = Input.mousePosition.y;
                offset = (Input.mousePosition - clickPosition) / Screen.height * scrollCoef;
                offset.y *= offsetYmultCoef;
                isRightSide = !isRightSide;
            }
            needTransform = new Vector3((moveStartPos.x + offset.x) - offset.y + saveOffsetY, 0f, 0f);
        }
        else if (Input.mousePosition.x <= Screen.width / 2f) {
            if (isRightSide) {
                saveOffsetY = offset.y - saveOffsetY;
                clickPosition.y = Input.mousePosition.y;
                offset = (Input.mousePosition - clickPosition) / Screen.height * scrollCoef;
                offset.y *= offsetYmultCoef;
                isRightSide = !isRightSide;
            }
            needTransform = new Vector3((moveStartPos.x + offset.x) + offset.y - saveOffsetY, 0f, 0f);
        }
    }

    public void ReturnCarousel()
    {
        Destroy(gridTransform.GetComponent<iTween>());
        // Past the left return angle the grid tweens back to gridStartX, past the right one it
        // tweens to the last returnable position, otherwise it centers pickedItem; moveByClick
        // skips both edge cases and is cleared here.
        if (productionItems[0].grad < returnGrad.y && !moveByClick) { //left
            iTween.MoveTo(gridTransform.gameObject, iTween.Hash(new object[] { "x", gridStartX, "islocal", true, "time", 2f }));
        }
        else if (productionItems[productionItems.Count - 1].grad > returnGrad.x && !moveByClick) { //right
            // Example: itemNumber 8, elementToReturn 3 and elementDistance 100 give -(5 × 100) -
            // 10 = -510.
            float posX = -(itemNumber - elementToReturn) * elementDistance - 10f;
            iTween.MoveTo(gridTransform.gameObject, iTween.Hash(new object[] { "x", posX, "islocal", true, "time", 2f }));
        } else {
            moveByClick = false;
            float posX = -(pickedItem.GetComponent<CarouselScrollItem>().itemNumber - 1) * elementDistance - 10f;
            iTween.MoveTo(gridTransform.gameObject, iTween.Hash(new object[] { "x", posX, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.easeOutExpo}));
        }
    }

    public void MoveCarousel()
    {
        // Item n sits at x = -(n - 1) × elementDistance - 10; with elementDistance 100, item 0 is
        // at 90 and item 3 at -210.
        float posX = -(pickedItem.GetComponent<CarouselScrollItem>().itemNumber - 1) * elementDistance - 10f;
        iTween.MoveTo(gridTransform.gameObject, iTween.Hash(new object[] { "x", posX, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.easeOutExpo }));
    }

    public void MoveLeft()
    {
        if (pickedItem.itemNumber - 1 >= 0) {
            // Arrow colours are restored to opaque before moving; UpdateButton then dims whichever
            // arrow has reached an end.
            if (arrowRight.color.a < 1f)
                arrowRight.color = Color.white;
            pickedItem = productionItems[pickedItem.itemNumber - 1];
            pickedItemNumber = pickedItem.itemNumber;
            pickedItem.SetActive();
            MoveCarousel();
            UpdateButton();
        }
    }

    public void MoveRight()
    {
        // The right limit matches UpdateButton: with itemCount 10 and elementToReturn 3 the last
        // reachable item is 8.
        if (pickedItem.itemNumber + 1 <= itemCount - elementToReturn + 1) {
            if (arrowLeft.color.a < 1f)
                arrowLeft.color = Color.white;
            pickedItem = productionItems[pickedItem.itemNumber + 1];
            pickedItemNumber = pickedItem.itemNumber;
            pickedItem.SetActive();
            MoveCarousel();
            UpdateButton();
        }
    }

    void UpdateButton()
    {
        // Dims the left arrow to half alpha (127 of 255) at index 0, and the right one at index
        // itemCount - elementToReturn + 1 or more.
        if (pickedItem.itemNumber == 0) {
            arrowLeft.color = new Color32(255, 255, 255, 127);
        } else {
            arrowLeft.color = Color.white;
        }
        if (pickedItem.itemNumber >= itemCount - elementToReturn + 1) {
            arrowRight.color = new Color32(255, 255, 255, 127);
        } else {
            arrowRight.color = Color.white;
        }
    }

    void OnDisable()
    {
        // Because the list is emptied on disable, it has to be refilled before the carousel is
        // scrolled again.
        itemNumber = 0;
        productionItems.Clear();
    }
}
