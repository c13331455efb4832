/*
 * Base entry for crafting and planting lists. Initialization sets the level and icon and shows an
 * "xN" count. It then locks the entry when the user's level is below it, and hides the arrow
 * through the virtual Highlight. Subclasses fill craft and override Highlight and AddSurrogate.
 */
using UnityEngine;

public class ProductItem : MonoBehaviour
{
	[SerializeField] private UnityEngine.UI.Image image;
	[SerializeField] protected GameObject Arrow;
	[SerializeField] private GameObject LockObject;

	[SerializeField] private TMPro.TextMeshProUGUI LevelNumber;
    [SerializeField]
    private TMPro.TextMeshProUGUI CountLabel;
	[SerializeField] protected int level;
	[SerializeField] public CraftingData.CraftData craft;
	[SerializeField] protected TipCollider tipCollider;
	
	public CraftingData.CraftData GetCraft()
	{
		return craft;
	}

	public virtual void Highlight(bool flag = true)
	{
		Arrow.SetActive(flag);
		
		if (flag == true)
		{
            RectTransform rectTransform =gameObject.GetComponentInParent<ProductionWindow>().GetContent().GetComponent<RectTransform>();
            // Moves the content to 300 plus half its width minus the grandparent's x, so a width
            // of 1000 and a grandparent x of 200 give 600.
            rectTransform.anchoredPosition = new Vector2(300 + rectTransform.sizeDelta.x / 2 - gameObject.transform.parent.parent.GetComponent<RectTransform>().anchoredPosition.x, rectTransform.anchoredPosition.y);
            UnityEngine.UI.HorizontalLayoutGroup horizontalLayoutgroup = gameObject.transform.GetComponentInParent<UnityEngine.UI.HorizontalLayoutGroup>();
            if (horizontalLayoutgroup != null)
            {
                horizontalLayoutgroup.enabled = true;
            }
		}
	}
	
	public void Lock(bool flag)
	{
		LockObject.SetActive(flag);
        if (tipCollider != null) tipCollider.enabled = flag;
        // A locked entry gets half alpha, shows the lock object and tip, and its icon stops
        // receiving raycasts.
        gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, flag ? 0.5f : 1f);
		LevelNumber.text = level.ToString();
		if (flag) SetUnInteractible();
	}
	
	public virtual void Initialization(int _level, int _outsid, int count)
	{
		level = _level;
		image.sprite = SpriteManager.instance.GetSprite(_outsid);
        // The count shows only for more than one item, and only once the user's level reaches the
        // entry's level; a count of 3 shows "x3".
        if(count > 1 && User.instance.userLevel >=level)
        {
            CountLabel.gameObject.SetActive(true);
            CountLabel.text = "x" + count.ToString();
        }
        else
        {
            CountLabel.gameObject.SetActive(false);
        }
		
		Lock(User.instance.userLevel < level);
		Highlight(false);
	}

	public virtual void AddSurrogate()
	{
	}

	public void SetUnInteractible(bool flag = false)
	{
		image.raycastTarget = flag;
	}

}
