/*
 * Spawns UI drop items and flies them along an animation curve. CreateSpawner makes a holder under
 * the OverDepthItems container and adds this component. SetAnimation may then override settings
 * before GenerateTreasure instantiates the items and starts PlayAnimation, which fills any unset
 * setting from the AnimationCurvesModel entry for the curve type. Items launch one after another;
 * when the last one lands, every item's OnBasicAnimationFinish runs, and FinishSpawnerWork waits
 * for all items to be destroyed before removing the spawner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Generate and animate treasure
/// </summary>
public class UITreasure : MonoBehaviour
{
    private List<GameObject> dropItems;
    /// <summary>
    /// Each nullable setting stays null until SetAnimation gives it a value; null means the model's
    /// value is used.
    /// </summary>
    private CurveType? _type = null;      
    private TreasureDropSide? _dropSide = null;
    private Vector2? _targerXRange = null;
    private float? _lifetime = null;     
    private float? _force = null;       
    private float? _delay = null;      
    private bool? _haveBorders = null;

    /// <summary>
    /// Counts the item coroutines still running; the one that brings it to zero ends the whole
    /// animation.
    /// </summary>
    private int _animatedItemsCount = 0;

    /// <summary>
    /// Collects one OnBasicAnimationFinish call per launched item, invoked once after the last
    /// landing.
    /// </summary>
    private Action OnAnimationEnd = () => { };

    #region Init items
    public void GenerateTreasure<ItemType>(Dictionary<int, int> reward) where ItemType : IUIDropItem
    {
        name = "Treasure Spawner <" + typeof(ItemType) + ">";

        GameObject uiPrefab = GetPrefab<ItemType>();

        if (!uiPrefab)
            return;

        // Each reward pair becomes one item carrying its full amount; any item that comes back
        // null is dropped from the list.
        dropItems = reward.Select(itemPair => InstantiateObject<ItemType>(gameObject, uiPrefab, itemPair.Key, itemPair.Value))
                          .Where(newObject => newObject)
                          .ToList();
        StartCoroutine(PlayAnimation());
    }

    public void GenerateTreasure<ItemType>(int sid, int count) where ItemType : IUIDropItem
    {
        name = "Treasure Spawner <" + typeof(ItemType) + ">";

        // Count is capped at 8 and each item carries 1. For 1 to 8, CountReducedDrop returns the
        // count unchanged; for 0 or less it returns 1. Count 5 therefore spawns five items.
        count = Mathf.Min(8, count);
        GameObject uiPrefab = GetPrefab<ItemType>();

        if (!uiPrefab)
            return;

        dropItems = new List<GameObject>();
        int maxDropCount = CountReducedDrop(count);
        for (int i = 0; i < maxDropCount; i++)
            dropItems.Add(InstantiateObject<ItemType>(gameObject, uiPrefab, sid, 1));

        StartCoroutine(PlayAnimation());
    }
    #endregion

    #region Play animation
    /// <summary>
    /// Animate spawned items
    /// </summary>
    private IEnumerator PlayAnimation()
    {
        // This part runs synchronously inside StartCoroutine, so SetAnimation overrides must be
        // made before GenerateTreasure.
        _type ??= CurveType.Default;

        AnimationData animationSettings = GetAnimationSettings(_type.Value);

        // Missing settings or an empty item list go straight to AbortAnimation, which still
        // removes the spawner.
        if (animationSettings == null || !SetAnimation(animationSettings) || dropItems.Count <= 0)
        {
            AbortAnimation();
            yield break;
        }

        AnimationCurve curve = animationSettings.curve;

        foreach (GameObject item in dropItems)
        {
            _animatedItemsCount++;
            OnAnimationEnd += () => item.GetComponent<IUIDropItem>().OnBasicAnimationFinish();
            StartCoroutine(PlayItemAnimation(item.transform, curve));
            // Launches are spaced _delay seconds apart.
            yield return new WaitForSeconds(_delay.Value);
        }
    }

    /// <summary>
    /// Animate one item
    /// </summary>
    private IEnumerator PlayItemAnimation(Transform itemTransform, AnimationCurve curve)
    {
        float lastKeyXPosition = curve.keys.Last().time;
        float basicXPosition = curve.keys.First().time;

        // The item travels from the curve's first key time to its last key time, plus a random
        // offset within _targerXRange.
        float targetXPosition = lastKeyXPosition + UnityEngine.Random.Range(_targerXRange.Value.x, _targerXRange.Value.y);

        float previousXPos = basicXPosition;

        int moveDirection = GetDropSide();

        float currentForce = _force.Value;
        float timer = 0f;
        while (timer <= _lifetime.Value)
        {
            // Progress runs from 0 to 1 at force times normal speed and then holds. With lifetime
            // 1 and force 2, it reaches 1 at half a second and the item rests at the curve's end.
            float curveValue = Mathf.Min(timer / _lifetime.Value * currentForce, 1f);
            
            float xPosOnCurve = Mathf.Lerp(basicXPosition, targetXPosition, curveValue);

            // X moves by the change in curve position times the direction, so a flip turns the
            // item back from where it is; Y is set directly from the curve.
            float xPos = itemTransform.localPosition.x + (xPosOnCurve - previousXPos) * moveDirection;
            float yPos = curve.Evaluate(curveValue * lastKeyXPosition);
            itemTransform.localPosition = new Vector3(xPos, yPos, itemTransform.localPosition.z);

            previousXPos = xPosOnCurve;

            // With borders on, an item with any corner past the left or right screen edge reverses
            // direction.
            if (_haveBorders.Value && NeedChangeSide(itemTransform.GetComponent<RectTransform>()))
                moveDirection *= -1;

            timer += Time.deltaTime;

            // Mathf.Lerp clamps its t, and lifetime / timer is at least 1 until timer passes
            // lifetime, so this stays at _force inside the loop.
            currentForce = Mathf.Lerp(1f, _force.Value, _lifetime.Value / timer);

            yield return null;
        }
        _animatedItemsCount--;

        // Only the last item to finish fires the callbacks and starts the cleanup.
        if (_animatedItemsCount != 0)
            yield break;

        OnAnimationEnd();

        StartCoroutine(FinishSpawnerWork());
    }
    #endregion

    public static UITreasure CreateSpawner(Vector2 position)
    {
        // A template is built, copied under the activated container at the given world position
        // with unit scale, and then destroyed; the copy receives the component.
        GameObject creatorObject = new GameObject { name = "Treasure Spawner <" + typeof(IUIDropItem) + ">" };
        GameObject treasureContainer = OverDepthItems.instance.gameObject;
        treasureContainer.SetActive(true);
        GameObject temporalContainer = Instantiate(creatorObject, treasureContainer.transform);
        temporalContainer.transform.localScale = Vector3.one;
        temporalContainer.transform.position = position;
        DestroyImmediate(creatorObject);

        UITreasure treasurePlanter = temporalContainer.AddComponent<UITreasure>();

        Destroy(creatorObject, 5f);

        return treasurePlanter;
    }

    public void AbortAnimation()
    {
        StopAllCoroutines();

        // Pending callbacks are dropped and each item is finished directly, so this path calls
        // OnBasicAnimationFinish once per item.
        if (_animatedItemsCount > 0)
        {
            OnAnimationEnd = () => { };

            foreach (GameObject item in dropItems)
                item.GetComponent<IUIDropItem>().OnBasicAnimationFinish();
        }

        StartCoroutine(FinishSpawnerWork());
    }

    #region Stop animation stuff
    private IEnumerator FinishSpawnerWork()
    {
        WindowManager.OnCloseWindow -= AbortAnimation;

        OnAnimationEnd = () => { };

        // The spawner is destroyed only after every listed item has been destroyed; with no list,
        // as after a missing prefab, it goes at once.
        while (dropItems != null && dropItems.Any())
        {
            yield return new WaitForEndOfFrame();
            dropItems.RemoveAll(item => item == null);
        }

        Destroy(gameObject);
    }

    #endregion

    /// <summary>
    /// Update animation settings
    /// </summary>
    public void SetAnimation(CurveType? type = null,
                             TreasureDropSide? dropSide = null,
                             Vector2? targerXRange = null,
                             float? lifetime = null,
                             float? force = null,
                             float? delay = null,
                             bool? haveBorders = null)
    {
        // Only non-null arguments overwrite, so several calls that each set a few fields add up.
        if (type != null)
            _type = type;

        if (dropSide != null)
            _dropSide = dropSide;

        if (targerXRange != null)
            _targerXRange = targerXRange;

        if (lifetime != null)
            _lifetime = lifetime;

        if (force != null)
            _force = force;
      
        if (delay != null)
            _delay = delay;

        if (haveBorders != null)
            _haveBorders = haveBorders;
    }

    public bool SetAnimation(AnimationData animationData)
    {
        // ??= keeps any value already set through the other overload; the curve type is not part
        // of this check.
        _dropSide ??= animationData.dropSide;
        _targerXRange ??= animationData.targerXRange;
        _lifetime ??= animationData.lifetime;
        _force ??= animationData.force;
        _delay ??= animationData.delay;
        _haveBorders ??= animationData.haveBorders;

        return (_dropSide != null && _targerXRange != null && _lifetime != null && _force != null && _delay != null && _haveBorders != null);
    }

    #region Help methods
    private static AnimationData GetAnimationSettings(CurveType type)
    {
        AnimationCurvesModel animationModel = ScriptableObjectManager.Instance.GetData<AnimationCurvesModel>();

        AnimationData animationSettings = animationModel.GetAnimationData(type);

        if (animationSettings == null)
            CustomLogger.DebugLogger.Log(null, "Настройки анимации не были найдены (включая стандартные). Нужно проверить ScriptableObject на наличие оных.", CustomLogger.LogColor.Red, CustomLogger.LogPriority.Default);

        return animationSettings;
    }

    private static GameObject InstantiateObject<ItemType>(GameObject parent, GameObject prefab, int sid, int count) where ItemType : IUIDropItem
    {
        GameObject newItem = NGUITools.AddChild(parent, prefab);
        newItem.GetComponent<ItemType>().Initialize(sid, count);
        return newItem;
    }

    private GameObject GetPrefab<ItemType>() where ItemType : IUIDropItem
    {
        GameObject uiPrefab = PrefabsManager.instance.GetUIDropPrefab<ItemType>();
        if (uiPrefab)
            return uiPrefab;

        CustomLogger.DebugLogger.Log(uiPrefab, "Префаб не найден. Нужно проверить PrefabsManager", CustomLogger.LogColor.Orange, CustomLogger.LogPriority.Default);

        AbortAnimation();
        return null;
    }

    private static bool NeedChangeSide(RectTransform item)
    {
        Vector3[] itemCorners = new Vector3[4];
        item.GetWorldCorners(itemCorners);

        float xPosOnCurve = 0f;
        foreach(Vector3 corner in itemCorners)
        {
            // With a null camera, the world x is taken as the screen x; only the horizontal edges
            // are checked.
            xPosOnCurve = RectTransformUtility.WorldToScreenPoint(null, corner).x;

            if (xPosOnCurve < 0 || xPosOnCurve > Screen.width)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Get item side
    /// </summary>
    /// <returns>If side is :
    /// default / None - 1 or -1;
    /// left - -1; 
    /// right - 1.</returns>
    private int GetDropSide()
    {
        // Random.Range(-1000, 1000) on ints yields -1000 to 999, so the random case picks each
        // side with equal odds.
        return _dropSide switch
        {
            TreasureDropSide.Right => 1,
            TreasureDropSide.Left => -1,
            _ => (UnityEngine.Random.Range(-1000, 1000) < 0) ? -1 : 1,
        };
    }

    /// <summary>
    /// Each block of 15 is divided by its block number. For count 40, the blocks give 15, 15/2 = 7
    /// and 10/3 = 3, so 25 items; the result is at least 1.
    /// </summary>
    private static int CountReducedDrop(int count)
    {
        int resultCount = 0;
        int currValue = 1;
        while (count > 0)
        {
            count -= 15;
            if (count >= 0) 
                resultCount += (15 / currValue);
            else
                resultCount += (15 + count) / currValue;
            currValue++;
        }

        return Mathf.Max(1,resultCount);
    }
    #endregion
}
