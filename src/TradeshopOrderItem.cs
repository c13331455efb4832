/*
 * Shows one other player's trade-shop order as a row: avatar, level and up to three item slots,
 * each comparing the player's own stock with the requested count and offering a sell button.
 * Initialization fills the row from the order's JSON and subscribes RefreshItem to stock updates,
 * which recompute the stock/required text and whether each sell button can be pressed; OnDisable
 * removes that handler. Pressing a sell button runs SellItem, which posts a sell request and polls
 * it in WaitSold. On success Sold moves stock and coins and marks the slot bought; otherwise an
 * error window is queued. Start loads the avatar from photoLink, which Initialization sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TradeshopOrderItem : MonoBehaviour
{
	public UITexture photo;

	public UILabel levelLabel;

	/// <summary>
	/// Per-slot arrays share the slot index; each sell button's GameObject name is parsed in
	/// SellItem as a one-based slot number.
	/// </summary>
	public GameObject[] sellButton;

	public GameObject[] itemObject;

	public UI2DSprite[] itemsSprite;

	public UILabel[] countLabel;

	public UILabel[] costLabel;

	public UILabel[] buyedLabel;

	public UILabel[] emptyLabel;

	private string aka;

	private string photoLink;

	private string userId;

	private int userLevel;

	private LitJson.JsonData orderData;

	/// <summary>
	/// Slot data parsed from the order, one entry per slot.
	/// </summary>
	private int[] sid;

	private int[] count;

	private int[] cost;

	public TradeshopOrderItem()
	{
        // Three entries each; the loops below index these by the order's item position.
        this.sid = new int[3];
        this.count = new int[3];
        this.cost = new int[3];
    }

	public void Initialization(string userId, LitJson.JsonData orderData)
	{
		// Resets every slot to hidden item, hidden sell button, visible bought label and hidden
		// empty label before the order is applied.
		this.DisableItem();
		// RefreshItem reruns the stock check whenever stock changes.
		Stock.OnStockUpdate += new Stock.stockDelegate(this.RefreshItem);
		this.orderData = orderData;
		UILabel[] buyedLabels = this.buyedLabel;
		for (int i = 0; i < buyedLabels.Length; i++)
		{
			UILabel label = buyedLabels[i];
			label.text = Lang.localeDictionary["flash:1396612413334"];
		}
		UILabel[] emptyLabels = this.emptyLabel;
		for (int j = 0; j < emptyLabels.Length; j++)
		{
			UILabel label = emptyLabels[j];
			label.text = Lang.localeDictionary["flash:1407829337190"];
		}
		this.userId = userId;
		this.photoLink = orderData["photo"].ToString();
		// An empty link shows the default icon here; WaitLoad still runs from Start with this
		// link.
		if (this.photoLink == string.Empty)
		{
			UniversalFriendManager.instance.SetPhoto(this.photo, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
		}
		this.userLevel = int.Parse(orderData["level"].ToString());
		this.aka = orderData["aka"].ToString();
		if (this.aka == string.Empty || this.aka == string.Empty)
		{
			this.aka = "Player";
		}
		this.photo.GetComponent<ClickTipOnCollider>().InitializationPhoto(base.gameObject.transform.parent.parent.parent.gameObject, this.aka);
		this.levelLabel.text = this.userLevel.ToString();
		this.sid[0] = 99;
		for (int k = 0; k < orderData["items"].Count; k++)
		{
			// A null entry marks an empty slot: only its empty label is shown, and that slot's
			// sid, count and cost entries are left as they were.
			if (orderData["items"][k] == null)
			{
				NGUITools.SetActive(this.emptyLabel[k].gameObject, true);
			}
			else
			{
				this.sid[k] = int.Parse(orderData["items"][k]["sid"].ToString());
				this.count[k] = int.Parse(orderData["items"][k]["count"].ToString());
				this.cost[k] = int.Parse(orderData["items"][k]["cost"].ToString());
				// A nonzero sold value keeps the slot's sell button hidden, as DisableItem left
				// it.
				bool isSold = int.Parse(orderData["items"][k]["sold"].ToString()) != 0;
				NGUITools.SetActive(this.buyedLabel[k].gameObject, false);
				NGUITools.SetActive(this.itemObject[k], true);
				if (!isSold)
				{
					NGUITools.SetActive(this.sellButton[k], true);
					this.sellButton[k].GetComponentInChildren<UILabel>().text = Lang.localeDictionary["flash:1382952380277"];
				}
				this.itemsSprite[k].sprite2D = SpriteManager.instance.GetSprite(this.sid[k].ToString());
				SpriteManager.MakeSpritePerfect(this.itemsSprite[k], 80, 80);
				this.itemsSprite[k].GetComponent<ClickTipOnCollider>().Initialization(WindowManager.instance.GetWindow<TradeshopWindow>().gameObject, this.sid[k], false, false);
				this.costLabel[k].text = this.cost[k].ToString();
				// Example: with 4 in stock and count 10 the label reads 4/10, and below the button
				// turns grey with its collider off; with 10 or more in stock it turns yellow and
				// clickable.
				int materialCount = Stock.instance.GetMaterialCount(this.sid[k]);
				this.countLabel[k].text = materialCount.ToString() + "/" + this.count[k].ToString();
				// Only slots whose sell button was just activated get the enable check;
				// activeInHierarchy also requires the parents to be active.
				if (this.sellButton[k].activeInHierarchy)
				{
					if (materialCount < this.count[k])
					{
						this.sellButton[k].GetComponentInChildren<UISprite>().spriteName = "GreyBttnSmal";
						this.sellButton[k].GetComponent<UIButton>().normalSprite = "GreyBttnSmal";
						this.sellButton[k].GetComponent<Collider>().enabled = false;
					}
					else
					{
						this.sellButton[k].GetComponentInChildren<UISprite>().spriteName = "YellowBttnSlicedSm";
						this.sellButton[k].GetComponent<UIButton>().normalSprite = "YellowBttnSlicedSm";
						this.sellButton[k].GetComponent<Collider>().enabled = true;
					}
				}
				// A filled slot with no visible sell button gets its bought label back, since it
				// was hidden a few lines above.
				if (!this.sellButton[k].activeInHierarchy && !this.emptyLabel[k].gameObject.activeInHierarchy)
				{
					NGUITools.SetActive(this.buyedLabel[k].gameObject, true);
				}
			}
		}
	}

	/// <summary>
	/// Queues a one-button hold window with a localized title and message and the sprite of the
	/// unit RaycastThrow has picked; if that object has no Unit component, spriteID is an empty
	/// string.
	/// </summary>
	private void CreateErrorWindow()
	{
		string title = Lang.localeDictionary["flash:1382952379744"];
		string message = Lang.localeDictionary["flash:1416840433180"];
		GameObject gameObject = RaycastThrow.Instance.pickedUnit.gameObject;
		string sid = string.Empty;
		if (gameObject != null && gameObject.GetComponent<Unit>() != null)
		{
			sid = gameObject.GetComponent<Unit>().sid;
		}
		Hashtable hashtable = new Hashtable();
		hashtable.Add("title", title);
		hashtable.Add("message", message);
		hashtable.Add("buttons", new ButtonHoldWindow[]
		{
			new ButtonHoldWindow(Locale.__e("flash:1382952380242", null), SimpleArgs.button.OK)
		});
		hashtable.Add("spriteID", sid);
		WindowManager.instance.AddWindowToQueue<HoldWindow>(WindowPriority.Normal, hashtable);
	}

	private void HoldWindow_CloseSimpleEvent(object sender, SimpleArgs e)
	{
	}

	/// <summary>
	/// Loops over itemObject's length, so sellButton, buyedLabel and emptyLabel need at least as
	/// many entries.
	/// </summary>
	private void DisableItem()
	{
		for (int i = 0; i < this.itemObject.Length; i++)
		{
			NGUITools.SetActive(this.sellButton[i].gameObject, false);
			NGUITools.SetActive(this.itemObject[i].gameObject, false);
			NGUITools.SetActive(this.buyedLabel[i].gameObject, true);
			NGUITools.SetActive(this.emptyLabel[i].gameObject, false);
		}
	}

	/// <summary>
	/// Repeats Initialization's stock check on the stored orderData, leaving sprites and prices
	/// alone. A filled slot whose button is hidden and isn't marked empty gets the bought label,
	/// which also covers a slot Sold has just closed.
	/// </summary>
	public void RefreshItem()
	{
		for (int i = 0; i < this.orderData["items"].Count; i++)
		{
			if (this.orderData["items"][i] == null)
			{
				NGUITools.SetActive(this.emptyLabel[i].gameObject, true);
			}
			else
			{
				this.sid[i] = int.Parse(this.orderData["items"][i]["sid"].ToString());
				this.count[i] = int.Parse(this.orderData["items"][i]["count"].ToString());
				this.cost[i] = int.Parse(this.orderData["items"][i]["cost"].ToString());
				int materialCount = Stock.instance.GetMaterialCount(this.sid[i]);
				this.countLabel[i].text = materialCount.ToString() + "/" + this.count[i].ToString();
				if (this.sellButton[i].activeInHierarchy)
				{
					if (materialCount < this.count[i])
					{
						this.sellButton[i].GetComponentInChildren<UISprite>().spriteName = "GreyBttnSmal";
						this.sellButton[i].GetComponent<UIButton>().normalSprite = "GreyBttnSmal";
						this.sellButton[i].GetComponent<Collider>().enabled = false;
					}
					else
					{
						this.sellButton[i].GetComponentInChildren<UISprite>().spriteName = "YellowBttnSlicedSm";
						this.sellButton[i].GetComponent<UIButton>().normalSprite = "YellowBttnSlicedSm";
						this.sellButton[i].GetComponent<Collider>().enabled = true;
					}
				}
				else if (!this.emptyLabel[i].gameObject.activeInHierarchy)
				{
					NGUITools.SetActive(this.buyedLabel[i].gameObject, true);
				}
			}
		}
	}

	public void SellItem(GameObject go)
	{
		WaitToLoadWindow.instance.OpenWindow();
		SoundManager.Instance.PlaySingle("Click");
		// Button names are one-based, so a button named 2 sells slot 1; a name that isn't a number
		// makes int.Parse throw FormatException.
		int number = int.Parse(go.name) - 1;
		// The server sells this player's slot; its answer (data.slot) is what Sold takes.
		WebRequestResult result = WebRequestPost.StartSocketWebRequest(new Dictionary<string, string> { { "ctr", "tradeshop" }, { "act", "sell" }, { "uID", User.StaticUserID }, { "fID", this.userId }, { "slot", number.ToString() } });
		// The wait window opened above stays up until WaitSold or Sold closes it.
		base.StartCoroutine(this.WaitSold(result, number));
	}

	private IEnumerator WaitSold(WebRequestResult result, int number)
	{
		// Polls every WebRequestPost.WAIT seconds until the request reports finish.
		while (!result.finish)
			yield return new WaitForSeconds(WebRequestPost.WAIT);
		// Success needs a result other than ERROR whose JSON error field is 0; any other answer
		// closes the wait window here and shows the error window.
		if (result.resultString != "ERROR" && LitJson.JsonMapper.ToObject(result.resultString)["error"].ToString() == "0")
		{
			this.Sold(result.resultString, number);
			yield break;
		}
		WaitToLoadWindow.instance.CloseWindow(false);
		this.CreateErrorWindow();
	}

	/// <summary>
	/// Takes the slot's count of that sid from stock, logged as a sell action for the picked unit's
	/// type, and pays the slot's cost in coins. Then it marks the slot bought and closes the wait window opened by SellItem.
	/// </summary>
	private void Sold(string answerString, int number)
	{
		LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(answerString);
		jsonData = jsonData["data"]["slot"];
		// Values come from the server's slot, not from this row's cached arrays.
		int soldSid = int.Parse(jsonData["sid"].ToString());
		int count = int.Parse(jsonData["count"].ToString());
		int soldCost = int.Parse(jsonData["cost"].ToString());
		StatData data = new StatData
		{
			StatType = StatisticType.Action,
			Controller = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().type,
			Action = "sell"
		};
		Stock.instance.Take(soldSid, count, data);
		Stock.instance.Add(Sid.Coin, soldCost);
		NGUITools.SetActive(this.sellButton[number], false);
		NGUITools.SetActive(this.buyedLabel[number].gameObject, true);
		WaitToLoadWindow.instance.CloseWindow(false);
	}

	private void Start()
	{
		base.StartCoroutine(this.WaitLoad());
	}

	private void OnDisable()
	{
		Stock.OnStockUpdate -= new Stock.stockDelegate(this.RefreshItem);
	}

	private IEnumerator WaitLoad()
	{
		// Shows the downloading icon while WWW fetches photoLink; an error falls back to the
		// default icon.
		UniversalFriendManager.instance.SetPhoto(this.photo, UniversalFriendManager.stateIcon.DOWNLOADING, UniversalFriendManager.additionalState.NONE);
		WWW www = new WWW(this.photoLink);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			this.photo.mainTexture = www.texture;
		}
		else
		{
			UniversalFriendManager.instance.SetPhoto(this.photo, UniversalFriendManager.stateIcon.DEFAULTFBICON, UniversalFriendManager.additionalState.NONE);
		}
	}
}
