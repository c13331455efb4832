using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ingredient row of a recipe, zone or construction window: the material's icon, the count
/// it needs (with the stock as "have/need" for materials) and a find button while it is short.
/// The plus and equals signs between rows are turned on by the window.
/// </summary>
public class ConstructionItem : MonoBehaviour
{
	public Image icon;
	public TMPro.TextMeshProUGUI countLabel;
	public GameObject findButton;
	public GameObject _plusButton;
	public GameObject _equalyButton;

	public Color enoughColor = Color.white;
	public Color notEnoughColor = Color.red;

	int sid;
	int count;
	int orderInGrid;
	bool withFind = true;

	public void Initialization(int sid, int count, int order = 0)
	{
		string progress = Stock.IsCurrency(sid) ? count.ToString() : Stock.instance.GetMaterialCount(sid) + "/" + count;
		Initialization(sid, progress, count, Stock.instance.CheckMaterial(sid, count), order, true, true);
	}

	/// <summary>
	/// progress is the text shown under the icon; withFind shows the find button while the
	/// material is short; withIcon loads the material's sprite. Rows with an order are kept sorted
	/// by it among their siblings.
	/// </summary>
	public void Initialization(int sid, string progress, int count, bool isEnough, int order, bool withFind, bool withIcon)
	{
		this.sid = sid;
		this.count = count;
		this.withFind = withFind;
		if (withIcon && icon != null)
			icon.sprite = SpriteManager.instance.GetSprite(sid);
		ShowCount(progress, isEnough);
		if (order > 0)
			PlaceByOrder(order);
	}

	/// <summary>Stock.OnStockUpdate handler: the count follows the stock.</summary>
	public void RefreshItem()
	{
		if (this == null || sid == 0)
			return;
		string progress = Stock.IsCurrency(sid) ? count.ToString() : Stock.instance.GetMaterialCount(sid) + "/" + count;
		ShowCount(progress, IsEnough());
	}

	public bool IsEnough()
	{
		return Stock.instance.CheckMaterial(sid, count);
	}

	/// <summary>Leads the player to where the material is made or found.</summary>
	public void Help()
	{
		Helper.ItemDoubleHelp(sid);
	}

	void ShowCount(string progress, bool isEnough)
	{
		if (countLabel != null)
		{
			countLabel.text = progress;
			countLabel.color = isEnough ? enoughColor : notEnoughColor;
		}
		if (findButton != null)
			findButton.SetActive(withFind && !isEnough);
	}

	// Sorted rows stay sorted: this one goes after every sibling row of a lower or equal order.
	void PlaceByOrder(int order)
	{
		orderInGrid = order;
		Transform parent = transform.parent;
		if (parent == null)
			return;
		int index = 0;
		for (int i = 0; i < parent.childCount; i++)
		{
			ConstructionItem other = parent.GetChild(i).GetComponent<ConstructionItem>();
			if (other != null && other != this && other.orderInGrid > 0 && other.orderInGrid <= order)
				index++;
		}
		transform.SetSiblingIndex(index);
	}

	void OnDestroy()
	{
		Stock.OnStockUpdate -= RefreshItem;
	}
}
