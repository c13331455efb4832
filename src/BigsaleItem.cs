/*
 * Displays one reward entry of a big sale offer. Initialization reads the entry's material id and
 * count from the sale data at a given index, using either the main or the extra lists, and fills
 * in the title, count, icon and tooltip. The entry also answers the purchase system's queries: the
 * sale id, the index as sub-id, a data path, and IAP types picked from stored price strings.
 * BuyIapWithReward plays a click and hands this object to the IAP manager, which reads those
 * values back.
 */
using System;
using UnityEngine;
using IAPSystem.IapTypes;
using IAPSystem;
using IapTypes = IAPSystem.IapTypes;
using TMPro;
using UnityEngine.UI;
using CustomLogger;

public class BigsaleItem : MonoBehaviour, IIapItem, IIapOldPrice, IIapSubItem
{	
    [SerializeField] private UILabel buyPriceLabel;
    [SerializeField] private UILabel oldPriceLabel;
    [SerializeField] private TextMeshProUGUI countLabel;
	public GameObject bestDeal;
	public Image back;
	public Image itemSprite;

	[HideInInspector] 
	public int materialSid;
	[SerializeField] 
	private TextMeshProUGUI itemTitle;
	private int _saleId;
	private int _bonusCount;
	private int _itemId;
	private string _price;
	private string _oldPrice;	
	
	/// <summary>
	/// itemId is an index into the sale's lists, and bonus selects extraItems and extraItemsCount
	/// instead of items and itemsCount. bigSaleId must parse as an integer.
	/// </summary>
	public void Initialization (SalesData.saledata data, string bigSaleId, int itemId, bool bonus = false)
	{
        _saleId = int.Parse(bigSaleId);
        _itemId = itemId;
        _bonusCount = bonus ? data.extraItemsCount[itemId] : data.itemsCount[itemId];
        materialSid = bonus ? data.extraItems[itemId] : data.items[itemId];
        itemTitle.text = StorageManager.GetSidTitle(materialSid);
        countLabel.text = "x" + _bonusCount;
        itemSprite.sprite = SpriteManager.instance.GetSprite(materialSid.ToString());
        // The tooltip text comes from a locale key built from the material id; for example, id 12
        // gives storage:12:description.
        itemSprite.GetComponent<TipCollider>().message = Locale.__e("storage:" + materialSid + ":description", null);
	}
	
	public void SetSecretMoonStyle()
	{
		back.color = new Color32(29, 85, 132, 255);
		oldPriceLabel.color = new Color32(0, 223, 255, 255);
		oldPriceLabel.effectStyle = UILabel.Effect.None;
	}
	
	public IapTypes.IapType GetOldPriceType ()
	{		
		return GetIapTypeFromPrice(_oldPrice);
	}
	
	/// <summary>
	/// Only the ten listed price strings map to a type. Any other string, including a differently
	/// formatted number such as 5.0, throws ArgumentOutOfRangeException.
	/// </summary>
	private IapTypes.IapType GetIapTypeFromPrice (string price){
		switch (price)
		{
		case "2":
			return IapTypes.IapBigSalesTypes.BigSale2;
		case "5":
			return IapTypes.IapBigSalesTypes.BigSale5;
		case "8":
			return IapTypes.IapBigSalesTypes.BigSale8;
		case "10":
			return IapTypes.IapBigSalesTypes.BigSale10;
		case "15":
			return IapTypes.IapBigSalesTypes.BigSale15;
		case "20":
			return IapTypes.IapBigSalesTypes.BigSale20;
		case "35":
			return IapTypes.IapBigSalesTypes.BigSale35;
		case "50":
			return IapTypes.IapBigSalesTypes.BigSale50;
		case "70":
			return IapTypes.IapBigSalesTypes.BigSale70;
		case "100":
			return IapTypes.IapBigSalesTypes.BigSale100;
		default: 
			throw new ArgumentOutOfRangeException("Данная цена отсутствует. Эту ошибку надо исправить.");
		}
	}
	
	public IapTypes.IapType GetIapType ()
	{		
		return GetIapTypeFromPrice(_price);
	}
	
	public string GetPath () {
		// For sale 7 and index 2 this yields bigsale/7/items/2/items.
		var path = "bigsale/" + _saleId + "/items/" + _itemId + "/items";
		
		return path;
	}
	
	public string GetSid ()
	{
		return _saleId.ToString();
	}

	public string GetSubSid ()
	{
		return _itemId.ToString();
	}
	
	public void BuyIapWithReward () {
		SoundManager.Instance.PlaySingle("Click");
		IapManager.Instance.BuyIapWithReward(this);
	}
	
	public void CreateUnitTest ()
	{
		DebugLogger.Log(this, "BigSale ID: " + _saleId, LogColor.Brown, LogPriority.Low);
		DebugLogger.Log(this, "Path: " + GetPath(), LogColor.Green, LogPriority.Low);
		DebugLogger.Log(this, GetIapType().IapName + " - IapType of BigSaleItem with price: " + _price, LogColor.DarkSlateGreen, LogPriority.Low);
	}
}
