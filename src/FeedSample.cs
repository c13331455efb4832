using UnityEngine;

/// <summary>
/// The cloud over an animal (Animal). It asks for the feed (its material icon over the
/// "need feed" stage), hides the icon while the animal produces, and shows the product, ready to
/// be taken, when it is done. A tap on it is a tap on the animal.
/// </summary>
public class FeedSample : Cloud
{
	/// <summary>The product's sid.</summary>
	public int sid;
	public GameObject background;
	/// <summary>Background stages: 0 the product is ready, 3 the animal waits for its feed.</summary>
	public Sprite[] stage;

	SpriteRenderer icon;
	Sprite feedSprite;

	SpriteRenderer Icon
	{
		get
		{
			if (icon == null)
				icon = GetComponent<SpriteRenderer>();
			return icon;
		}
	}

	/// <summary>The product is what the icon will show when it is ready.</summary>
	public void Initialization(int productSid)
	{
		sid = productSid;
	}

	public void SetPos(GameObject parent)
	{
		transform.localPosition = Cloud.getTopOfSprite(parent, gameObject, CloudPos.BOTTOMCENTER);
	}

	public override void ShowHideMaterial(bool show)
	{
		if (Icon != null)
			Icon.enabled = show;
	}

	/// <summary>The product is ready: its icon on the ready stage.</summary>
	public void CompleteProduct()
	{
		if (Icon != null)
		{
			if (feedSprite == null)
				feedSprite = Icon.sprite;
			Icon.sprite = SpriteManager.instance.GetSprite(sid.ToString());
			Icon.enabled = true;
		}
		SetStage(0);
		if (partycles != null)
			partycles.gameObject.SetActive(true);
		StartCoroutine(PunchPosition());
	}

	/// <summary>The product was taken: the cloud asks for the feed again.</summary>
	public void Collect()
	{
		if (Icon != null && feedSprite != null)
			Icon.sprite = feedSprite;
		ShowHideMaterial(true);
		SetStage(3);
		if (partycles != null)
			partycles.gameObject.SetActive(false);
	}

	void SetStage(int index)
	{
		if (background != null && stage != null && index < stage.Length)
			background.GetComponent<SpriteRenderer>().sprite = stage[index];
	}

	public override void MouseUp()
	{
		if (App.instance.replaceMode)
			return;
		Unit parentUnit = transform.parent != null ? transform.parent.GetComponentInChildren<Unit>() : null;
		if (parentUnit == null)
			return;
		RaycastThrow.Instance.pickedUnit = parentUnit.gameObject;
		parentUnit.Clicked();
	}
}
