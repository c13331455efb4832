/*
 * Shows one item that a barter needs, comparing the stock amount with the required count and
 * offering to buy any shortfall with gems. The buy button shows only while stock is short. BuyItem
 * either opens the gem purchase flow or asks for confirmation, and ConfirmedBuy spends the gems,
 * tops the stock up to the required count and refreshes the BarterWindow.
 */
using UnityEngine;

public class BarterWantItem : MonoBehaviour {
	public UILabel titleLabel;
	public UI2DSprite itemSprite;
	public UILabel countLabel;
	public GameObject button;
	public UILabel buttonLabel;

	private int buyAllPrice;
	private int buyOnePrice;

	private string sid;
	private string count;

	public void Init(string sid, string count){
		this.sid = sid;
		this.count = count;
		titleLabel.text = StorageManager.GetSidTitle(int.Parse(sid));
		countLabel.text = Stock.instance.GetMaterialCount(int.Parse(sid)) + "/" + count;
		// Reads the unit price from the first entry of the item's storage price array; it must be
		// set before CheckButtonState multiplies by it.
		buyOnePrice = int.Parse(GameData.instance.jsonData["storage"][sid]["price"][0].ToString());
		itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid);
		SpriteManager.MakeSpritePerfect(itemSprite, 74, 74);
		CheckButtonState();
	}

	/// <summary>
	/// Example: count "10", 4 in stock and a unit price of 3 show "4/10" and a button price of (10
	/// - 4) * 3 = 18 gems. With 10 or more in stock the button is hidden.
	/// </summary>
	private void CheckButtonState(){
		countLabel.text = Stock.instance.GetMaterialCount(int.Parse(sid)) + "/" + count;
		if(int.Parse(count) > Stock.instance.GetMaterialCount(int.Parse(sid))){
			NGUITools.SetActive(button, true);
			buyAllPrice = (int.Parse(count) - Stock.instance.GetMaterialCount(int.Parse(sid))) * buyOnePrice;
			buttonLabel.text = buyAllPrice.ToString();
		}else{
			NGUITools.SetActive(button, false);
		}
	}

	public void BuyItem(){
		SoundManager.Instance.PlaySingle("Click");
		// Subscribed before buying so stock changes refresh the label. The handler is removed in
		// ConfirmedBuy and when this item is destroyed.
		Stock.OnStockUpdate -= CheckButtonState;
		Stock.OnStockUpdate += CheckButtonState;
		// If the player has fewer gems than the cached shortfall price, the purchase windows for
		// gems open; otherwise a confirm window is shown that calls ConfirmedBuy on accept.
		if(Stock.instance.GetMaterialCount(Sid.Gem)<buyAllPrice){
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
		}else{
            WindowManager.instance.helper.OpenConfirmWindow(Sid.Gem, buyAllPrice, ConfirmedBuy);
        }
	}

	public void ConfirmedBuy(){
		// The statistic record uses the type and sid of the unit currently picked by RaycastThrow,
		// so a picked unit with a Unit component must exist here.
		Unit unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		StatData data = new StatData {
			StatType = StatisticType.Object,
			Controller = unit.type,
			Action = "exchange",
			Sid = unit.sid
		};
		Stock.instance.Take(Sid.Gem, buyAllPrice, data);
		// The amount added is recomputed from the current stock, so stock ends at exactly the
		// required count.
		Stock.instance.Add(int.Parse(sid), int.Parse(count) - Stock.instance.GetMaterialCount(int.Parse(sid)));
		Stock.OnStockUpdate -= CheckButtonState;

		BarterWindow barterWindow = WindowManager.instance.GetWindow<BarterWindow>();
		barterWindow.CheckButtonState();
	}

	private void OnDestroy(){
		Stock.OnStockUpdate -= CheckButtonState;
	}
}
