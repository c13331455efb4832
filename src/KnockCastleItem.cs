/*
 * Shows one exchange item for the currently picked castle unit and gates the exchange on the
 * unit's capacity and on stock. Initialization captures the picked Unit and its storage JSON,
 * reads the limit and fills the labels. Exchange then runs the checks in ExchangeCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class KnockCastleItem: MonoBehaviour
{

	int sid;
	int count;
	int limit;
	string treasure;
	string idX;

	public UILabel titleLabel;
	public UILabel needCountLabel;
	public GameObject exchangeButton;
	public UILabel exchangeButtonLabel;
	public UI2DSprite itemSprite;

	JsonData data;
	Unit unit;

	public void Initialization(int sid, int exchangeCount, string treasure, string idX)
	{
		this.sid = sid;
		this.count = exchangeCount;
		this.treasure = treasure;
		this.idX = idX;
		this.unit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		this.data = GameData.instance.jsonData["storage"][this.unit.sid];

		// The requirement row is indexed by how far the unit is past its open level. With
		// unitLevel 5 and openProductLevel 3, the "l" value of row 2 is read.
		limit = int.Parse(this.data["form"]["req"][this.unit.unitLevel - this.unit.openProductLevel]["l"].ToString());

		itemSprite.sprite2D = SpriteManager.instance.GetSprite(sid.ToString());
		itemSprite.MakePixelPerfect();
		titleLabel.text = data["title"].ToString();
		exchangeButtonLabel.text = Lang.localeDictionary["flash:1382952380118"];

		NGUITools.SetActive(needCountLabel.gameObject, true);
		needCountLabel.text = exchangeCount.ToString();

	}

	public void Exchange()
	{
		StartCoroutine(ExchangeCoroutine());
	}
	
	private IEnumerator ExchangeCoroutine()
	{

	   
		// Capacity above the limit shows an info window and stops. Too few items opens the
		// purchase flow. The wait window opens only when both checks pass.
		if (this.unit.capacity > limit)
		{
			Hashtable param = new Hashtable();
			param.Add("title", Lang.localeDictionary["flash:1382952380330"]);
			param.Add("message", Lang.localeDictionary["flash:1416840472190"]);
			param.Add("incomeSprite", string.Empty);			
			WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, param);	
			yield break;
		}		
		
		if (!Stock.instance.CheckMaterial(this.sid, this.count))
		{
			WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(this.sid, WindowPriority.Count);
			yield break;
		}
		
		WaitToLoadWindow.instance.OpenWindow();
	}

}
