/*
 * Shows a dropped item's sprite and count and starts the alpha fade at once. Unlike UIDropItem, it
 * destroys itself immediately when the basic animation finishes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIDropItemCrystall : MonoBehaviour, IUIDropItem
{
    [SerializeField]
    private TweenAlphaUI tweenAlpha;

    [SerializeField]
    private Image itemSprite;

    [SerializeField]
    private TextMeshProUGUI countLabel;

    public void Initialize(int sid, int count)
    {
        itemSprite.raycastTarget = false;

        countLabel.text = count > 1 ? "x" + count : string.Empty;

        itemSprite.sprite = SpriteManager.instance.GetSprite(sid.ToString());

        // The fade restarts from its start value on every Initialize.
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();
    }

    public void OnBasicAnimationFinish()
    {
        OnTweenEnd();
    }

    public void OnTweenEnd()
    {
        Destroy(gameObject);
    }
}
