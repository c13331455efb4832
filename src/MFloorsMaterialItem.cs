/*
 * Shows one material that can be used for a "kick", in one of two layouts chosen by type. Type 2
 * shows the rubies button, and any other type shows the stock button. Initialization stores the
 * values, builds the layout and sets the button state. KickButton takes fromStock units of sid
 * from Stock and logs the kick capacity.
 */
using UnityEngine;

public class MFloorsMaterialItem : MonoBehaviour {
	
	public GameObject decorateButton;
	[SerializeField]
	public GameObject rubiesButton;
	
	[SerializeField]
	public UISprite decorateButtonBack;
	[SerializeField]
	public UISprite rubiesButtonBack;
	
	[SerializeField]
	public UILabel title;
	[SerializeField]
	public UILabel countLabel;
	[SerializeField]
	public UILabel buttonLabel;
	[SerializeField]
	public UILabel rubiesBuyLabel;

	[SerializeField]
	public UILabel buttonCount;
	
	[SerializeField]
	public UI2DSprite sprite;
	
	int sid;
	string name;
	int type;
	int kickCapacity;
	int fromStock;


	
	public void Initialization(int sid, string title, int type, int kickCapacity, int fromStock)
	{
		this.sid = sid;
		this.name = title;
		this.type = type;
		this.kickCapacity = kickCapacity;
		this.fromStock = fromStock;
		
		if(type == 2){
			KickPerRubiesInit();
		}
		else{
			KickFromStockInit();
		}
		CheckButtonState();
	}
	
	
	private void KickFromStockInit()
	{
		NGUITools.SetActive(decorateButton, true);
		NGUITools.SetActive(rubiesButton, false);

		
		// With kickCapacity 10, the title reads as the item name followed by " +10".
		title.text = name+" "+"+"+kickCapacity.ToString();

		countLabel.text = "x"+Stock.instance.GetMaterialCount(sid);
		buttonLabel.text = Lang.localeDictionary["flash:1418826830156"];
	}
	
	private void KickPerRubiesInit()
	{
		NGUITools.SetActive(decorateButton, false);
		NGUITools.SetActive(rubiesButton, true);

		title.text = name;
		buttonCount.text = fromStock.ToString();
		rubiesBuyLabel.text = Lang.localeDictionary["flash:1382952379751"];
	}
	
	void RefreshItem()
	{
		// Reads the stock count again and reapplies the button state, since both depend on current
		// stock.
		countLabel.text = "x"+Stock.instance.GetMaterialCount(sid);
		CheckButtonState();
	}
	
	void CheckButtonState()
	{
		// fromStock is the amount KickButton takes. Needing 5 with 3 in stock greys the visible
		// button and disables its collider so clicks are ignored. Otherwise the button turns green
		// for type 2 or yellow for other types, and becomes clickable again.
		if (fromStock > Stock.instance.GetMaterialCount(sid))
		{
			if(type == 2){
				rubiesButtonBack.spriteName = "GreyBttnSliced";
				rubiesButton.GetComponent<UIButton>().normalSprite = "GreyBttnSliced";
				rubiesButton.GetComponent<Collider>().enabled = false;
			}else{
				decorateButtonBack.spriteName = "GreyBttnSliced";
				decorateButton.GetComponent<UIButton>().normalSprite = "GreyBttnSliced";
				decorateButton.GetComponent<Collider>().enabled = false;
			}
		}
		else
		{
			if(type == 2){
				rubiesButtonBack.spriteName = "GreenBttnSliced";
				rubiesButton.GetComponent<UIButton>().normalSprite = "GreenBttnSliced";
				rubiesButton.GetComponent<Collider>().enabled = true;
			}else{
				decorateButtonBack.spriteName = "YellowBttnSliced";
				decorateButton.GetComponent<UIButton>().normalSprite = "YellowBttnSliced";
				decorateButton.GetComponent<Collider>().enabled = true;
			}

		}
	}
	
	public void KickButton()
	{
		StatData stat = new StatData { StatType = StatisticType.Action, Controller = type.ToString(), Action = "kick" };
		// No stock check is made here; the button state from CheckButtonState is what prevents
		// clicks when stock is short.
		Stock.instance.Take(sid, fromStock, stat);
		KickToMFloors();
	}
	
	void KickToMFloors()
	{
		Debug.LogWarning(" kicks "+ kickCapacity);
	}
	
	void OnDisable()
	{

	}
}
