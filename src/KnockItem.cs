/*
 * Shows one item that can be spent on the picked unit's "kick" action. It is paid either with the
 * item itself or, when inGems is set, with sid 3 at a price taken from storage data. Exchange
 * checks stock and posts a kick request for the unit. A coroutine then polls for the result, and
 * ExchangeDataPost_RequestComplete takes the cost, updates the unit's capacity and notification,
 * and spawns a bonus effect. The unit travels from the request to the completion handler inside
 * the Hashtable under the "unit" key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;

public class KnockItem: MonoBehaviour
{

	int sid;
	int count;
	string treasure;
	bool inGems;

	public UILabel titleLabel;
	public UILabel inStockLabel;
	public GameObject gamePriceContainer;
	public UILabel needGemsLabel;
	public GameObject exchangeButton;
	public UILabel exchangeButtonLabel;
	public UI2DSprite itemSprite;

	JsonData data;

	public void Initialization(int sid, int exchangeCount, string treasure, bool inGems)
	{
		this.sid = sid;
		this.count = exchangeCount;
		this.treasure = treasure;
		this.inGems = inGems;

		this.data = GameData.instance.jsonData["storage"][sid.ToString()];

		itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid.ToString());
		itemSprite.MakePixelPerfect();

		titleLabel.text = data["title"].ToString ();
		exchangeButtonLabel.text = Lang.localeDictionary["storage:562:text7"];

		exchangeButton.GetComponentInChildren<UISprite>().spriteName = "GreenBttnSliced";
		exchangeButtonLabel.effectColor = new Color32(63, 101, 13, 255);

		if ( inGems )
		{
			// In gem mode count becomes the total price. For example, price[0] of 4 with
			// exchangeCount 3 gives 12, and that total is later both checked and taken.
			this.count = int.Parse(data["price"][0].ToString()) * exchangeCount;
			NGUITools.SetActive(gamePriceContainer, true);
			NGUITools.SetActive(inStockLabel.gameObject, false);
			needGemsLabel.text = count.ToString();
		}
		else
		{
			NGUITools.SetActive(gamePriceContainer, false);
			NGUITools.SetActive(inStockLabel.gameObject, true);

			int curCount = Stock.instance.GetMaterialCount(sid);
			inStockLabel.text = Lang.localeDictionary["flash:1409236136005"] + " " + curCount;


			// With none in stock the button is only greyed. ExchangeWebRequest still checks stock
			// again before anything is sent.
			if (curCount <= 0)
			{
				exchangeButton.GetComponentInChildren<UISprite>().spriteName = "GreyBttnSliced";
				exchangeButtonLabel.effectColor = Color.grey;
			}
		}
	}

	public void Exchange()
	{
		ExchangeWebRequest(null);
	}

	/// <summary>
	/// If either stock check fails, the method returns before the wait window opens, so no request
	/// is sent. h may arrive null and is then created. It must not already hold "unit", because
	/// Hashtable.Add throws on a duplicate key.
	/// </summary>
	public void ExchangeWebRequest( Hashtable h )
	{

		if (inGems) {
			if (!Stock.instance.CheckMaterial (3, count)) {
				return;
			}		
		}
		else{
			if (!Stock.instance.CheckMaterial (this.sid, this.count)) {
				return;
			}		
		}
		
		WaitToLoadWindow.instance.OpenWindow ();
		
		Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();

		if ( h == null )
			h = new Hashtable();

		h.Add("unit", unit);

		Dictionary<string,string> dataPost = new Dictionary<string,string>()
		{											
			{"ctr", unit.type},
			{"act", "kick"},
			{"uID", UserController.instance.friendID},
			{"wID", Application.loadedLevelName},
			{"sID", unit.sid},
			{"id", unit.GetComponent<Replace>().id.ToString()}, //Текущее состояние замка (его уровень)
			{"guest", User.instance.userID},
			{"mID", sid.ToString()}
		};
			
		WebRequestResult res = WebRequestPost.StartSocketWebRequest (dataPost, WebRequestPost.RouteType.NULL, null);
		
		StartCoroutine(ExchangeWebRequestCoro(res, h));
	}

	IEnumerator ExchangeWebRequestCoro(WebRequestResult res, Hashtable h)
	{
		// Polls every WebRequestPost.WAIT seconds until the request reports finish, then passes
		// the result and the Hashtable to the completion handler.
		while (!res.finish) {
			yield return new WaitForSeconds (WebRequestPost.WAIT);
		}

		ExchangeDataPost_RequestComplete(null, res, h);


	}
	

	void ExchangeDataPost_RequestComplete(object sender, WebRequestResult e, Hashtable h)
	{
		Unit unit = null;
		if (h.ContainsKey ("unit")) {
			unit = (Unit)h["unit"];
		} else {
			Debug.LogWarning("WARNING: DONT FIND KEY(UNIT) after execute rest");
		}

		StatData stat = new StatData { StatType = StatisticType.Action, Controller = unit.type, Action = "kick" };

		// The cost is taken only after the response arrives. It uses sid 3 in gem mode and this
		// item's sid otherwise.
		Stock.instance.Take(inGems ? 3 : this.sid, this.count, stat);

		int maxCount = Stock.instance.GetMaterialCount(sid);
		inStockLabel.text = Lang.localeDictionary["flash:1409236136005"] + " " + maxCount;

		if (maxCount <= 0)
		{
			exchangeButton.GetComponentInChildren<UISprite>().spriteName = "GreyBttnSliced";
		}


		Dictionary<int, int> itemList = new Dictionary<int, int>();
		
		JsonData dataString = JsonMapper.ToObject(e.resultString);


		unit.capacity = int.Parse(dataString["data"]["kicks"].ToString());

		JsonData dataJson = GameData.instance.jsonData["storage"][unit.sid];
		// The per-level row is unitLevel minus the number of devel.obj entries. Units of type
		// "floors" read tower rows and all others read form.req rows. The notification hides once
		// the server-reported kicks reach that row's "c" value.
		int levelpos = unit.unitLevel - dataJson["devel"]["obj"].Count;
		int kickCount = 0;

		if(unit.type == "floors") {
			kickCount = int.Parse(dataJson["tower"][levelpos]["c"].ToString());	
		}
		else {
			kickCount = int.Parse(dataJson["form"]["req"][levelpos]["c"].ToString());
		}
		if(unit.capacity >= kickCount) {
			unit.HideNotification();
		}


		// Each bonus is a nested object. Every pair of outer key and inner key is parsed to ints
		// and added to itemList.
		foreach (string keyS in dataString["data"]["bonus"].Keys) 
		{
			foreach (string key in dataString["data"]["bonus"][keyS].Keys) 
			{
				itemList.Add(int.Parse(keyS), int.Parse(key));
			}
		}
		// The bonus prefab is placed 0.5 units above the picked unit's origin. After that, the
		// wait window opened before the request is closed.
		GameObject ffsDID = Instantiate(App.instance.friendBonusPrefab,Vector3.zero, Quaternion.identity);
		ffsDID.transform.parent = RaycastThrow.Instance.pickedUnit.transform;
		ffsDID.transform.localPosition = new Vector3(0f,0.5f,0f);
		ffsDID.transform.localEulerAngles = Vector3.zero;

		WaitToLoadWindow.instance.CloseWindow (false);
	}

    void OnPress() {
        // The tooltip is anchored to the grandparent object and kept up for 60 seconds.
        ToolTipManager.instance.showTime = 60f;
		
		ToolTipManager.instance.ShowToolTipBySidAutoDescription(transform.parent.parent.gameObject, 
				                                this.gameObject, this.sid.ToString(),
                                                new Vector2(20,30), new Vector2(1,1));
    }

}
