/*
 * Fills one promo entry with an item's title, sprite, count and bonus styling; for three sids it
 * swaps in a shop sprite and spawns sparkle stars over it at random intervals. Bonus entries are
 * nudged sideways shortly after Start.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIPromoItem : MonoBehaviour
{
	public UILabel titleLabel;

	public UILabel countLable;

	public UI2DSprite image;

	public UISprite background;

	public GameObject bow;

	public GameObject plus;

	public GameObject yellowStar;

	public GameObject purpleStar;

	private bool isBonus;

	public void Initialize(string sid, int count, bool isBonus)
	{
		this.isBonus = isBonus;
		this.titleLabel.text = GameData.instance.jsonData["storage"][sid]["title"].ToString();
		this.image.sprite2D = SpriteManager.instance.GetSprite(sid);
		this.image.GetComponent<ClickTipOnCollider>().Initialization(base.transform.parent.parent.parent.parent.gameObject, int.Parse(sid), true, true);
		// Sids 2, 3 and 7 use a named shop sprite and a star at a fixed local offset instead of
		// the storage sprite.
		if (int.Parse(sid) == 2)
		{
			this.image.sprite2D = SpriteManager.instance.GetShopSpriteByName("gold_03");
			base.StartCoroutine(this.EffectStarCor(new Vector3(-8.5f, 24.5f, 0f), this.yellowStar));
		}
		else if (int.Parse(sid) == 3)
		{
			this.image.sprite2D = SpriteManager.instance.GetShopSpriteByName("crystal_03");
			base.StartCoroutine(this.EffectStarCor(new Vector3(6.7f, 30.1f, 0f), this.purpleStar));
		}
		else if (int.Parse(sid) == 7)
		{
			this.image.sprite2D = SpriteManager.instance.GetShopSpriteByName("energy1");
			base.StartCoroutine(this.EffectStarCor(new Vector3(15.77f, 1.58f, 0f), this.yellowStar));
		}
		// Free lets MakePixelPerfect take the sprite's own size; under BasedOnHeight the height of
		// 96 then sets the width from the aspect ratio.
		this.image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		this.image.MakePixelPerfect();
		this.image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		this.image.SetDimensions(10, 96);
		this.countLable.text = "x" + count.ToString();
		NGUITools.SetActive(this.bow, isBonus);
		NGUITools.SetActive(this.plus, isBonus);
		if (isBonus)
		{
			this.background.spriteName = "PaperBacking";
		}
		else
		{
			this.background.spriteName = "ItemBacking";
		}
	}

	private IEnumerator EffectStarCor(Vector3 position, GameObject starVariant)
	{
		// Runs for the object's lifetime: while the component is enabled it spawns a star under
		// the image every 3 to 6 seconds, and while disabled it waits one frame at a time.
		while (true)
		{
			while (base.enabled)
			{
				GameObject star = UnityEngine.Object.Instantiate<GameObject>(starVariant, Vector3.zero, Quaternion.identity);
				star.transform.parent = this.image.transform;
				star.transform.localPosition = position;
				star.GetComponent<Renderer>().sortingLayerName = "OverUILayer";
				yield return new WaitForSeconds(UnityEngine.Random.Range(3f, 6f));
			}
			yield return null;
		}
	}

	private void Start()
	{
		// Start reads isBonus, so the nudge happens only when Initialize ran before Start.
		if (this.isBonus)
		{
			base.StartCoroutine("UpdatePos");
		}
	}

	/// <summary>
	/// Waits 0.1 seconds, then shifts the entry 25 units right, once.
	/// </summary>
	public IEnumerator UpdatePos()
	{
		yield return new WaitForSeconds(0.1f);
		this.transform.localPosition += new Vector3(25f, 0f, 0f);
	}
}
