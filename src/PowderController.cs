/*
 * Drives the dynamite button of the treasure world. Start subscribes the counter label to stock
 * updates, hides the button in any other world, and plays a scale punch after 1.5 seconds. A click
 * punches the scale again. With none of the three counted materials in stock, it opens the
 * purchase window for dynamiteSid; otherwise it hands off to PowderDragger.
 */
using System.Collections;

using UnityEngine;

public class PowderController : MonoBehaviour
{
	private static PowderController _instance;

	public TweenScale tweenScale;

	public UISprite arrowSprite;

	public UILabel countLabel;

	private bool isPressed;

	/// <summary>
	/// True when at least one of the three materials counted in UpdateCounterLabel is in stock.
	/// </summary>
	protected bool CheckTNTOnStock
	{
		get
		{
			return Stock.instance.CheckMaterial(Sid.Dynamite, 1) || Stock.instance.CheckMaterial(651, 1)
			       || Stock.instance.CheckMaterial(652, 1);
		}
	}

	/// <summary>
	/// Found lazily in the scene on first access and cached; null if none exists.
	/// </summary>
	public static PowderController instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PowderController>();
			}
			return _instance;
		}
	}

	public IEnumerator Start()
	{
		Stock.OnStockUpdate += UpdateCounterLabel;
		if (WorldManager.instance.worldState != WorldState.TREASURE_WORLD)
		{
			NGUITools.SetActive(gameObject, false);
		}
		arrowSprite.enabled = false;
		UpdateCounterLabel();
		yield return new WaitForSeconds(1.5f);
		iTween.PunchScale(gameObject, iTween.Hash(new object[] {"x", 1.15f, "y", 1.15f, "z", 1f, "time", 1.5f}));
	}

	public void OnClick()
	{
		iTween.PunchScale(base.gameObject, iTween.Hash(new object[] {"x", 1.15f, "y", 1.15f, "z", 1f, "time", 1.5f}));
		if (!CheckTNTOnStock)
		{
			BuyTNT();
		}
		else
		{
			PowderDragger.PutAndDragPowder();
		}
	}

	public void UpdateCounterLabel()
	{
		// Example: 2, 0 and 3 of the three materials show "x5".
		countLabel.text = string.Concat("x",
			Stock.instance.GetMaterialCount(Sid.Dynamite) + Stock.instance.GetMaterialCount(651)
			                                     + Stock.instance.GetMaterialCount(652));
	}

	private void BuyTNT()
	{
		SoundManager.Instance.PlaySingle("Click");
		WindowManager.instance.helper.OpenPurchaseWindow(dynamiteSid, WindowPriority.Normal, null);
	}

	private void OnDestroy()
	{
		// Unsubscribes the static stock event so that it no longer calls this destroyed label.
		Stock.OnStockUpdate -= UpdateCounterLabel;
	}

	private const int dynamiteSid = 139;
}
