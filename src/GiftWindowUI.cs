/*
 * Shows gifts received from friends and turns them into stock. On the first open, the window
 * subscribes GrabFift to GiftManager.OnTake, requests the gift list and shows the empty state.
 * Each server answer is parsed into GiftStruct entries in Gifts, and InitTakedGifts then either
 * shows the no-gifts label or builds one item per gift. CollectGifts spends the list: it adds each
 * gift to Stock, plays a drop animation from the gift's item, destroys that item and leaves the
 * window empty before closing it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using UnityEngine;
using TMPro;
using LitJson;
using UnityEngine.UI;

using CustomLogger;

public class GiftWindowUI : Window
{
	[SerializeField] private GameObject giftWindow;
	[SerializeField] private GameObject giftTakePrefab;
	[SerializeField] private GameObject takeContainer;
	[SerializeField] private GameObject takeGrid;
	[SerializeField] private Button confirmButton;
	[SerializeField] private TextMeshProUGUI confirmButtonlabel;
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI noGiftsLabel;

	/// <summary>
	/// Guards the one-time subscription and list request, so reopening the window does not add
	/// GrabFift to OnTake a second time.
	/// </summary>
	private bool firststart = true;


    #region GiftField
    //friendID, sid, count
    [System.Serializable]
	public class GiftStruct
	{
		public string fromFriendID;
		public string giftID;
		public int sid;
		public int count;
		/// <summary>
		/// Instance made by InitTakeItems; CollectGifts uses its position for the reward animation
		/// and then destroys it.
		/// </summary>
		public GameObject giftItem;
	}
	[SerializeField] private List<GiftStruct> Gifts = new List<GiftStruct>();
	#endregion

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id,contentParams);
		if(firststart)
		{
			// Subscribed before the request so that the answer reaches GrabFift; OnDestroy removes
			// the handler.
			GiftManager.OnTake       += GrabFift;
			GiftManager.instance.GetGiftsList();
			// With no argument this shows the no-gifts state until the answer arrives.
			Initialization();
			firststart = false;
		}

		titleLabel.text =			Lang.localeDictionary["flash:1507294854217"];
		confirmButtonlabel.text =	Lang.localeDictionary["flash:1382952380115"];
		noGiftsLabel.text =	Lang.localeDictionary["flash:1507295050719"];
	}

	private void OnDestroy()
	{
		GiftManager.OnTake       -= GrabFift;
	}

    #region gift_icon
    private void GrabFift(string answer)
	{
		if(answer == string.Empty || answer == "ERROR")
		{
			Debug.LogError(answer);
			return;
		}

		if(Gifts == null) Gifts = new List<GiftStruct>();

		// Four parallel lists are filled together, one index per accepted gift, so they always
		// have the same length.
		List<string> mfrom_id = new List<string>();
		List<int> msid = new List<int>();
		List<int> mcount = new List<int>();
		List<string> mgid = new List<string>();

		try
		{
			JsonData obj = JsonMapper.ToObject(answer);

			if(obj.Keys.Contains("data") &&
				obj["data"].Keys.Contains("json") &&
				obj["data"]["json"].Keys.Contains("gifts"))
			{  
				// Each key under data.json.gifts becomes the giftID; for example "17":
				// {"from":"a","sID":"5","count":"2"} yields giftID "17", sid 5 and count 2.
				// Non-object values and objects missing from, sID or count are skipped.
				foreach (string key in obj["data"]["json"]["gifts"].Keys)
				{
					if(obj["data"]["json"]["gifts"][key].IsObject)
					{
						JsonData gift = obj["data"]["json"]["gifts"][key];
						if(gift.Keys.Contains("from") && gift.Keys.Contains("sID") && gift.Keys.Contains("count"))
						{
							int sid = int.Parse(gift["sID"].ToString());
							int count = int.Parse(gift["count"].ToString());
							mgid.Add(key);
							mfrom_id.Add(gift["from"].ToString());
							msid.Add(sid);
							mcount.Add(count);
						}
					}
				}
			}
			else
			{
				DebugLogger.Log(this,"No gift result " + answer,LogColor.Rose,LogPriority.Debug);
			}
		}
		catch(System.Exception e)
		{
			// A parse error ends the loop, but gifts added to the lists before it are still kept
			// below.
			Debug.LogError(e.Message);
			Debug.LogError(answer);
		}
		
		for( int i = 0; i < mfrom_id.Count; i++)
		{
			GiftStruct giftit = new GiftStruct();

			giftit.fromFriendID = mfrom_id[i];
			giftit.giftID = mgid[i];
			giftit.sid = msid[i];
			giftit.count = mcount[i];

			// Entries are appended, so gifts from earlier answers stay in Gifts.
			Gifts.Add(giftit);
		}

		// An answer with no valid gift clears the whole list, which InitTakedGifts shows as the
		// no-gifts state.
		if(mfrom_id.Count == 0)
		{
			Gifts = null;
		}
		InitTakedGifts(Gifts);
	}
    #endregion

    //Получение списка подарков

    #region window_mechanics
    new public void Initialization(List<GiftStruct> friendGifts = null)
	{
		// Only forwards to InitTakedGifts; null shows the empty state.
		InitTakedGifts(friendGifts);
	}

	//Отображение списка полученных подарков, если подарки есть
	private void InitTakedGifts(List<GiftStruct> friendGifts)
	{
		// Null means no gifts: the label is shown and the confirm button hidden. Otherwise the
		// reverse happens and the items are built.
		if(friendGifts == null)
		{
			if(noGiftsLabel != null && noGiftsLabel.gameObject != null)
                noGiftsLabel.gameObject.SetActive(true);
			if(confirmButton != null && confirmButton.gameObject != null)
                confirmButton.gameObject.SetActive(false);
			return;
		}
		else
		{
			noGiftsLabel.gameObject.SetActive(false);
			confirmButton.gameObject.SetActive(true);
		}

		if(friendGifts != null)
			InitTakeItems(friendGifts);
	}

	private void InitTakeItems(List<GiftStruct> friendGifts)
	{
		for(int i=0;i<friendGifts.Count; i++)
		{
			// Parented to takeGrid and scaled to one so the grid lays it out at prefab size.
			GameObject takeItem = Instantiate(giftTakePrefab, takeGrid.transform);
			takeItem.GetComponent<GiftTakeItem>().Initialize(friendGifts[i].sid, friendGifts[i].fromFriendID);
			takeItem.transform.localScale = Vector3.one;
			friendGifts[i].giftItem = takeItem;
		}
	}

	public void CollectGifts()
	{
		foreach (var item in Gifts)
		{	
			// Each gift is credited to Stock before its animation; the reward dictionary holds
			// just this gift's sid and count for the drop effect.
			Stock.instance.Add(item.sid, item.count);
			Dictionary<int, int> reward = new Dictionary<int, int>();
			reward.Add(item.sid, item.count);
			
			// GrabGifts and the GiftCount reset run once per gift, not once per collection.
			GiftManager.instance.GrabGifts();

			UITreasure spawner = UITreasure.CreateSpawner(item.giftItem.transform.position);
			spawner.GenerateTreasure<UIDropItem>(reward);
			GiftManager.instance.GiftCount = 0;
			
			Destroy(item.giftItem);
		}

        TopPanelUI.instance.Refresh();
        Debug.Log("collect gifts");

		// The taken gifts are gone: the window shows its no-gifts state.
		InitTakedGifts(Gifts = null);
		// Closes after the list is cleared, so the window stays in the no-gifts state until
		// another OnTake answer reaches GrabFift.
		CloseWindow(false);
	}

	public override void CloseWindow(bool cascadeClose = false)
	{
		// Calls the base with its default argument, so the cascadeClose value is not passed on.
		base.CloseWindow();
	}
    #endregion
}
