/*
 * Shows a dropped item's sprite and count. Once the basic animation finishes, it replays its
 * position and alpha tweens and destroys itself when the alpha tween ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class UIDropItem : MonoBehaviour, IUIDropItem
{
    [SerializeField]
    private TweenAlphaUI tweenAlpha;

    [SerializeField]
    private TweenPosition tweenPosition;

    [SerializeField]
    private Image itemSprite;

    [SerializeField]
    private TextMeshProUGUI countLabel;

	public void Initialize(int sid, int count)
    {
        itemSprite.raycastTarget = false;

        // A count of 1 or less shows no label. A count of 3 shows "x3".
        countLabel.text = count > 1 ? "x" + count : string.Empty;

        itemSprite.sprite = SpriteManager.instance.GetSprite(sid.ToString());
    }

    public void OnBasicAnimationFinish()
    {
        tweenPosition.ResetToBeginning();
        tweenAlpha.ResetToBeginning();

        tweenPosition.PlayForward();
        tweenAlpha.PlayForward();

        // Each call adds another OnTweenEnd handler to the alpha tween.
        tweenAlpha.onFinished.Add(new EventDelegate(this, "OnTweenEnd"));
    }

    public void OnTweenEnd()
    {
        Destroy(gameObject);
    }
}
