/*
 * Window showing tribute progress and the changeable forms of the castle currently picked by
 * RaycastThrow. OpenWindow opens the base window and calls Initialization with the unitSid.
 * Initialization merges the saved server tribute into the castle's capacity, shows progress and
 * the guest count, and enables the collect button only when progress is positive. It also adds one
 * ChangeableItem per form entry linked to an update that lists Android. CloseWindow clears these
 * items.
 */
using UnityEngine;

public class CastleWindow : Window 
{	
	private LitJson.JsonData unitData;
	private Castle unit;
	public GameObject changeableItem;
        
    public UILabel titleLabel;
	public UILabel guestLabel;
	
	public GameObject inviteButton;
	public UILabel inviteButtonLabel;

	public UILabel incomeLabel;
	public UILabel incomeMoneyLabel;
	
	public GameObject collectButton;
	public UILabel collectButtonLabel;
	
	private string[] guests;
	
	/// <summary>
	/// kicks is the castle capacity capped at needKicks, the current form entry's "l" requirement.
	/// </summary>
	private int kicks;
	private int needKicks;
	
	/// <summary>
	/// Storage entry of the picked unit and the game's updates section, filled in Initialization.
	/// </summary>
	public LitJson.JsonData dataOfThisUpd;
	public LitJson.JsonData ourUpdatesData;
	
	private string fbRequestTitle;
	private string fbRequestMessage;
	
	public void Initialization(string unitSid)
	{
		inviteButtonLabel.text = Lang.localeDictionary["flash:1382952380197"];//Пригласить друзей
        titleLabel.text = Lang.localeDictionary["storage:763:title"];
        collectButtonLabel.text = Lang.localeDictionary["flash:1382952380146"];//Забрать
		
		LitJson.JsonData json = new LitJson.JsonData();
		int jsonOpenCastleLevel = 0; 
		// The saved tribute comes from the player's server data, using its first element.
		if (UserController.instance.serverUserJsonFile["worlds"][Application.loadedLevelName]["units"].Keys.Contains(RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().id.ToString()))
		{
			json = UserController.instance.serverUserJsonFile["worlds"][Application.loadedLevelName]["units"][RaycastThrow.Instance.pickedUnit.GetComponent<Replace>().id.ToString()];
			if (json.Keys.Contains("tribute") && json["tribute"].Count > 0)
			{	
				jsonOpenCastleLevel = int.Parse(json["tribute"][0].ToString());
			}
		}
		
		unitData = GameData.instance.jsonData["storage"][unitSid];
		unit = RaycastThrow.Instance.pickedUnit.GetComponent<Castle>();
		int openLevel = unit.openProductLevel;
		// The castle's capacity becomes the larger of its current value and the saved tribute.
		unit.capacity = unit.capacity > jsonOpenCastleLevel ? unit.capacity : jsonOpenCastleLevel;
		kicks = unit.capacity;
		int needMax = int.Parse(GameData.instance.jsonData["storage"][unit.sid]["form"]["req"][unit.unitLevel - unit.openProductLevel]["l"].ToString());
		// Example: capacity 7 with requirement 5 shows "5/5".
		if (kicks > needMax)
		{
		    kicks = needMax;	
		}
		needKicks = int.Parse(unitData["form"]["req"][unit.unitLevel - openLevel]["l"].ToString());
		
		int length = 0;
		if (json.Keys.Contains("friends"))
		{
			 // The guest count is the number of "friends" entries, or 0 when there are none.
			 length = json["friends"].Count;
		}
		guestLabel.text = Locale.__e("flash:1416567120448", new string[]{length.ToString()});
		
		incomeLabel.text = Lang.localeDictionary["flash:1416568873162"];
		incomeMoneyLabel.text = kicks.ToString() + "/" + needKicks;
		
		fbRequestTitle = Locale.__e("flash:1450275707153", null);
		fbRequestMessage = Locale.__e("flash:1450885970825", null);
		
		
		// No progress greys the collect button and disables its collider.
		if (kicks <= 0)
		{
			collectButton.GetComponentInChildren<UISprite>().spriteName = "UpgradeBttnGreySliced";
			collectButtonLabel.effectColor = Color.grey;
			
			collectButton.GetComponent<Collider>().enabled = false;
		}
		else
		{
			collectButton.GetComponentInChildren<UISprite>().spriteName = "UpgradeBttnSliced";
			collectButtonLabel.effectColor = new Color32(7, 82, 99, 255);
			
			collectButton.GetComponent<Collider>().enabled = true;
		}
		
		string sid = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid;
		string fId = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().formulaId[0];
		bool clicebleParameter = false;
			
		//массив с формой для объекта
		LitJson.JsonData formReq = GameData.instance.jsonData["storage"][sid]["form"]["req"];
		ourUpdatesData = GameData.instance.jsonData["updates"];
		dataOfThisUpd = GameData.instance.jsonData["storage"][sid];
		// Index i selects both the form entry and the formula character; '0' at i makes that item
		// clickable. Example: "010000" makes form 0 clickable and form 1 not.
		for (int i = 0; i < formReq.Count; i++)
		{	
			if (fId[i] == '0')
				clicebleParameter = true;
			else
				clicebleParameter = false;
			
			LitJson.JsonData upd = dataOfThisUpd["form"]["req"][i];
			// Only form entries that name a non-empty update id in "u" get an item.
			if (upd.Keys.Contains("u") && upd["u"] != null && upd["u"].ToString() != string.Empty)
			{
				//отыскали в updates то, что все еще нужного нам ID
				string idAtUpdates = upd["u"].ToString();
				// Updates whose social section has no "Android" key are skipped.
				if (!ourUpdatesData[idAtUpdates]["social"].Keys.Contains("Android"))
					continue;
				
				GameObject tempObject = changeableItem;
				
				tempObject = NGUITools.AddChild(grid, tempObject);
				// Tracked so ClearObjects removes the item when the window closes.
				objectsToClear.Add(tempObject);
				
				tempObject.GetComponent<ChangeableItem>().Initialization(sid, i, clicebleParameter, formReq[i]["v"].ToString());
				
			}
		}
		// The grid is laid out once after all items are added.
		grid.GetComponent<UIGrid>().Reposition();
	}
	
	public void OpenCallWindow()
	{
		// Uses the request title and message prepared in Initialization, so it needs that to have
		// run.
		System.Collections.Hashtable param = new System.Collections.Hashtable();
		param.Add("text", Lang.localeDictionary["flash:1417100492324"]);
		param.Add("title", fbRequestTitle);
		param.Add("message", fbRequestMessage);
		
		WindowManager.instance.AddWindowToQueue<CallFriendsWindow>(WindowPriority.Normal, param);
	}
	
	public void Collect()
	{	
		// Only plays the click sound.
		SoundManager.Instance.PlaySingle("Click");
	}
	
	public override void OpenWindow (int id, System.Collections.Hashtable contentParams)
	{
		// The base window gets no parameters; unitSid is used only by Initialization.
		base.OpenWindow(id, null);
		
		Initialization(contentParams["unitSid"] as string);
		
		// A scale below 1 on x is reset to full size.
		if (transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one;
		}
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		this.ClearObjects();
	}
}
