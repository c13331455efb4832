/*
 * Shows a big sale offer window. OpenWindow resolves the sale's end time, starts the countdown and
 * builds one BigsaleItem per main item and per extra item. Currency icons are swapped for
 * size-graded shop art ranked by quantity. A per-tick handler counts the remaining seconds down;
 * at zero it asks the sales manager to refresh offers and closes the window. CloseWindow clears
 * the created objects and drops both event subscriptions. BuyAction closes the window and then
 * starts the purchase through the PromoWindowIAP prepared here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class BigsaleWindow : Window
{	
	
	[SerializeField] private GameObject bigSaleWindow;
	[SerializeField] private  GameObject mainGrid;
	[SerializeField] private GameObject bigsalePrefab;
	[SerializeField] private GameObject plusSign;
	[SerializeField] private GameObject TimeTable;
	
	[Space]
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI timerTitleLabel;
	[SerializeField] private TextMeshProUGUI timerLabel;
	[SerializeField] private TextMeshProUGUI buyBtnLabel;
	[SerializeField] private TextMeshProUGUI description;
	
	private Sprite loadedSprite;
	private SalesData.saledata bigSaleData;
	private int endTime;
	[SerializeField] private int leftTime;
	private PromoWindowIAP _iap;
	
	
	/// <summary>
	/// The IAP price comes from the first socialprice entry. leftTime must already have been set by
	/// RefreshTime, because the timer label is filled from it here.
	/// </summary>
	private void Initialization (string bigSaleId)
	{
		_iap = new PromoWindowIAP();
		
		bigSaleData = DataUtility.saledata.GetActions(int.Parse(bigSaleId));

		_iap.UpdateData(bigSaleData.socialprice[0].ToString(), bigSaleId);
		buyBtnLabel.text = _iap.GetPriceText();

		timerTitleLabel.text = Lang.localeDictionary["flash:1393581955601"];
		description.text = Lang.localeDictionary["flash:1382952380239"];
		titleLabel.text = Lang.localeDictionary["flash:1382952379793"];

		timerLabel.text = TimeConverter.timeToDays(leftTime);
		plusSign.SetActive(bigSaleData.extraItems.Count > 0);
		var itemsAndCount = new Dictionary<BigsaleItem, int>();
		if (bigSaleData.items != null)
		{
			
			if (bigSaleData.items.Count < 3)
			{
				mainGrid.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			}

			
			for (var i = 0; i < bigSaleData.items.Count; i++)
			{
				// Main items are parented under the inherited grid and extras under mainGrid, each
				// group with its own background colour.
				var iBigsaleItem = NGUITools.AddChild(grid.gameObject, bigsalePrefab);
				objectsToClear.Add(iBigsaleItem);
				var bigsaleItem = iBigsaleItem.GetComponent<BigsaleItem>();
				bigsaleItem.back.color = new Color32(253, 240, 187, 255);
				bigsaleItem.Initialization(bigSaleData, bigSaleId, i);
				
				itemsAndCount.Add(bigsaleItem, bigSaleData.itemsCount[i]);
				
			}

			for (var i = 0; i < bigSaleData.extraItems.Count; i++)
			{
				var iBigsaleItem = NGUITools.AddChild(mainGrid, bigsalePrefab);
				objectsToClear.Add(iBigsaleItem);
				var bigsaleItem = iBigsaleItem.GetComponent<BigsaleItem>();
				bigsaleItem.back.color = new Color32(255, 205, 116, 255);
				bigsaleItem.Initialization(bigSaleData, bigSaleId, i, true);
				itemsAndCount.Add(bigsaleItem, bigSaleData.extraItemsCount[i]);
			}
            
			var j = 0;
			// Items are ranked by count, and ties keep insertion order, so main items come before
			// extras with an equal count. j is the rank passed to SpriteSubstitution.
			foreach (var item in itemsAndCount.OrderByDescending(count => count.Value))
			{
                item.Key.itemSprite.sprite = SpriteSubstitution(item.Key.materialSid, j);
                j++;
			}
			
		}
		Timer.OnTick += Tick;
	}
	
	/// <summary>
	/// Higher-ranked currencies get higher-numbered art, clamped at 1. Coins at rank 0 use gold_06,
	/// rank 3 uses gold_03, and rank 5 and beyond use gold_01. Energy at rank 0 uses energy3, and
	/// rank 2 and beyond use energy1. Other materials keep their regular sprite.
	/// </summary>
	private Sprite SpriteSubstitution(int materialSid, int itemNumber)
	{
		switch (materialSid)
		{
			case Sid.Coin:
				return SpriteManager.instance.GetShopSpriteByName("gold_0" + Mathf.Max(1, (6 - itemNumber)));
			case Sid.Gem:
				return SpriteManager.instance.GetShopSpriteByName("crystal_0" + Mathf.Max(1, (6 - itemNumber)));
			case Sid.Energy:
				return SpriteManager.instance.GetShopSpriteByName("energy" + Mathf.Max(1, (3 - itemNumber)));
			case Sid.WorkerEnergy:
				return SpriteManager.instance.GetShopSpriteByName("cookie" + Mathf.Max(1, (3 - itemNumber)));
			default:
				return SpriteManager.instance.GetSprite(materialSid.ToString());
		}
	}
	
	public override void RefreshTime()
	{
		leftTime = endTime - UnixTime.instance.GetNowTime();
	}

	private void Tick()
	{
		// Once leftTime reaches zero, every tick lands in the else branch until CloseWindow
		// unsubscribes Tick.
		if (leftTime > 0)
		{
			leftTime--;
			timerLabel.text = TimeConverter.timeToDays(leftTime);
		}
		else
		{
			SalesManager.Instance.UpdateOffers();
			CloseWindow();
		}
	}

	public override void OpenWindow(int id, Hashtable contentParams)
	{
		// contentParams must hold saleId as a numeric string; it is parsed here and again in
		// Initialization.
		endTime = SalesManager.Instance.GetEndTimeForAction(int.Parse((contentParams["saleId"] as string)));
		
		if (TimeTable != null)
		{
			TimeTable.SetActive((endTime - UnixTime.instance.GetNowTime() < 10000000));
		}
		
		RefreshTime();
		UnixTime.OnServerTimeSync += RefreshTime;
		
		base.OpenWindow(id);
		
		Initialization(contentParams["saleId"] as string);
		iTween.ScaleFrom(bigSaleWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
        Resources.UnloadAsset(loadedSprite);
        ParticleManager.instance.StopVisualEffects();
        base.CloseWindow(CascadeClose);
		// Closing during the opening ScaleFrom tween can leave the window shrunk, so the scale is
		// restored for the next opening.
		if (bigSaleWindow.transform.localScale.x < 1f)
		{
			bigSaleWindow.transform.localScale = Vector3.one;
		}			
		ClearObjects();
		
		
		Timer.OnTick -= Tick;
		UnixTime.OnServerTimeSync -= RefreshTime;
	}
		
	public void BuyAction()
	{
		
		CloseWindow();
		
		_iap.BuyIapWithReward();
	}
}
