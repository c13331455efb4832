/*
 * Base behaviour for cloud overlays on world objects. Enabled clouds follow camera zoom through
 * CameraScale.OnCamera and rescale with an iTween, each newly started cloud is pushed above
 * earlier ones in sorting order, and SetVisible toggles renderers and particle emission unless
 * BlockCloud has locked it. The static getTopOfSprite and getCloudPos find where a cloud sits
 * above a parent object's sprites. Several virtual members are empty here and only act when
 * overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cloud : MonoBehaviour, IClickable
{
    public ParticleSystem partycles;

    public enum CloudPos
    {
        BOTTOMCENTER,
        BOTTOMRIGHT,
        NULL
    }


    [SerializeField]
    bool isLocked; //by dev
    [SerializeField]
    private float screensizescaler = 1;

    [SerializeField]
    bool previoustate; //by dev
    private bool isSubscribed = false;
    protected float lastScale;
    private static int ADDITIONAL_ORDER;
    private static int STEP = 10;


    protected virtual void Start()
    {
        // Example: a 7-inch screen gives 1 - 0.2 = 0.8; from 10 inches up it is clamped to 0.5,
        // and under 5 inches it is 1.
        if (App.instance.screenInchFloat < 5)
            screensizescaler = 1;
        else
            screensizescaler = Mathf.Clamp(1 - (App.instance.screenInchFloat - 5) / 10, 0.5f, 1);

        // In a friend's world the cloud is neither rescaled at start nor moved in sorting order.
        if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD) {
            Resize(CameraScale.currentCloudScale);
            ChangeSortingOrder();
        }

    }

    private void OnEnable()
    {
        EnabledCloud();
    }

    private void OnDisable()
    {
        DisabledCloud();
    }

    protected virtual void EnabledCloud()
    {
        CameraScale.OnCamera += Resize;
    }

    protected virtual void DisabledCloud()
    {
        CameraScale.OnCamera -= Resize;
    }


    protected virtual void Resize(float scale)
    {
        // The three factors multiply to 0.57375, so camera scale 1 gives a cloud scale of about
        // 0.574; the x sign is kept so mirrored clouds stay mirrored.
        scale *= 0.75f;
        scale *= .9f;
        scale *= .85f;

        Vector3 defScale = new Vector3(1f * Mathf.Sign(transform.localScale.x), 1f, 1f);

        iTween.ScaleTo(gameObject, iTween.Hash("scale", defScale * scale, "time", 0.5f));

        if (partycles != null) {
            // Particle size follows the same scale: 2.8 × 0.574 ≈ 1.61 at camera scale 1.
            partycles.startSize = 2.8f * scale;
        }
    }

    public virtual void BlockCloud(bool locked)
    {
        isLocked = locked;
    }

    public virtual void SetVisible(bool isVisible)
    {
        // While locked, visibility requests are ignored and previoustate keeps the last applied
        // value.
        if (!isLocked) {
            previoustate = isVisible;
            if (partycles != null) {
                var emission = partycles.emission;

                emission.enabled = isVisible;
            }
            SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer spriteRendererz in renderers) {
                spriteRendererz.enabled = isVisible;
            }
        }
    }

    public virtual void ShowHideMaterial(bool show)
    {
    }

    public virtual void MouseUp()
    {


    }

    public virtual void MouseDown()
    {

    }

    public virtual IEnumerator PunchPosition()
    {

        // Waits 10 to 20 seconds, punches upward by 0.5 over 2 seconds, then starts itself again,
        // so it repeats until the coroutine is stopped or the object is disabled.
        float randomTime = UnityEngine.Random.Range(10f, 20f);
        yield return new WaitForSeconds(randomTime);
        iTween.PunchPosition(gameObject, iTween.Hash("y", .5, "time", 2));
        StartCoroutine(PunchPosition());
    }

    public virtual void FlyAway()
    {
    }

    protected void SubscribeOnInterface()
    {
        // The flag prevents a second subscription on repeat calls; the handler removes itself once
        // the interface is switched off.
        if (!isSubscribed) {
            InterfaceManager.OnInterfaceSwitch += switchOffHandler;
            isSubscribed = true;
        }
    }

    protected void switchOffHandler(bool enabled)
    {
        if (!enabled)
            InterfaceManager.OnInterfaceSwitch -= switchOffHandler;
    }

    protected virtual void OnDestroy()
    {
        InterfaceManager.OnInterfaceSwitch -= switchOffHandler;
    }

    public static bool CheckCloud(SpriteRenderer _spriteRenderer)
    {
        if (_spriteRenderer == null) {
            return false;
        }
        var tag1 = _spriteRenderer.tag;

        if (tag1 == "Cloud" || tag1 == "AnimalCloud")
            return true;

        return false;
    }

    public virtual void ChangeSortingOrder()
    {
        SpriteRenderer[] renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < renderers.Length; i++) {
            SpriteRenderer _renderer = renderers[i];
            // ADDITIONAL_ORDER is static, so every cloud whose Start runs later is drawn 10 orders
            // above the previous one, and this class never resets the offset.
            _renderer.sortingOrder = _renderer.sortingOrder + ADDITIONAL_ORDER;
        }
        ADDITIONAL_ORDER += STEP;
    }

    /// <summary>
    /// Returns the parent's highest sprite top, at the capsule collider's x, plus the cloud's own
    /// offset from getCloudPos.
    /// </summary>
    public static Vector3 getTopOfSprite(GameObject parent, GameObject cloudGO, CloudPos cloudPosType) // for (0.0.0) pivot
    {
        Vector3 topOfSprite = Vector3.zero;
        float topOfSpriteY = 0.0f;

        CapsuleCollider parentCapsuleCollider = parent.GetComponent<CapsuleCollider>();
        float horizontalOffset = 0;
        if (parentCapsuleCollider != null)
            horizontalOffset = parentCapsuleCollider.center.x;

        // The search starts at 0, so the top is never below 0; BOTTOMCENTER further raises it to
        // at least 0.5.
        float topOfSpriteY2 = topOfSpriteY;
        SpriteRenderer[] parentRenderers = parent.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer _sprRend in parentRenderers) {
            if (_sprRend.gameObject.tag == "Cloud" || _sprRend.gameObject.tag == "AnimalCloud" || _sprRend.gameObject.tag == "ConfirmReplaceBar") {
                continue;
            }

            Sprite _sprite = _sprRend.sprite; //по максимальным значениям спрайта (его границ) ищем где лежит максимум (y)
            if (_sprite == null)
                continue;
            float curTopOfSprY = _sprite.bounds.max.y;

            // Renderers on a Unit add no local offset; others add their local y, e.g. a bounds top
            // of 1.2 at local y 0.5 gives 1.7.
            float topOfSpriteOffset = (_sprRend.gameObject.GetComponent<Unit>() != null) ? 0f : _sprRend.transform.localPosition.y;
            curTopOfSprY += topOfSpriteOffset;

            if (curTopOfSprY > topOfSpriteY2) {
                topOfSpriteY2 = curTopOfSprY;
            }
        }
        topOfSpriteY = topOfSpriteY2;

        if (cloudPosType == CloudPos.BOTTOMCENTER && topOfSpriteY < 0.5f) {
            topOfSpriteY = 0.5f;
        }
        topOfSprite = new Vector3(horizontalOffset, topOfSpriteY, 0);
        topOfSprite += getCloudPos(cloudGO, cloudPosType);
        return topOfSprite;
    }

    /// <summary>
    /// get cloud pivot.position
    /// </summary>
    /// <param name="cloudGO"></param>
    /// <param name="posType"></param>
    /// <returns></returns>
    public static Vector3 getCloudPos(GameObject cloudGO, CloudPos posType)
    {
        Vector3 posOffset = Vector3.zero;

        // Both offsets start at 0, so only sprite parts below or right of the pivot change them.
        float bottomOffset = 0;
        float maxXcloudOffset = 0;
        if (posType == CloudPos.BOTTOMCENTER || posType == CloudPos.BOTTOMRIGHT) {
            if (cloudGO.GetComponent<Cloud>() != null) {
                SpriteRenderer[] cloudRenderers = cloudGO.GetComponentsInChildren<SpriteRenderer>();

                foreach (SpriteRenderer _sprRend in cloudRenderers) {
                    Sprite _sprite = _sprRend.sprite;
                    if (_sprite == null)
                        continue;

                    // BOTTOMRIGHT uses the lowest real edge, BOTTOMCENTER a quarter of the height
                    // below; e.g. a sprite 2 tall gives -0.5, so the cloud is lifted by 0.5.
                    float curBottomOfSprY = (posType == CloudPos.BOTTOMRIGHT) ? _sprite.bounds.min.y : -_sprite.bounds.size.y/4f;
                    if (curBottomOfSprY < bottomOffset) {
                        bottomOffset = curBottomOfSprY;
                    }

                    float curBottomOfSprMaxX = _sprite.bounds.max.x; //for right

                    if (curBottomOfSprMaxX > maxXcloudOffset) {
                        maxXcloudOffset = curBottomOfSprMaxX;
                    }
                }
            }
        }

        float toSet;
        // With a parent scaled positively on x the right offset is negated; otherwise, or without
        // a parent, it stays positive.
        if (cloudGO != null && cloudGO.transform.parent != null && cloudGO.transform.parent.transform.localScale.x > 0)
            toSet = -maxXcloudOffset;
        else
            toSet = maxXcloudOffset;

        posOffset = new Vector3((posType == CloudPos.BOTTOMRIGHT) ? toSet : 0, -bottomOffset, 0);
        return posOffset;
    }
}
