/*
 * Lets the player choose how many of one stored item to sell and sells them for coins.
 * Initialization sets the item, its unit cost and a starting quantity of 1; the plus and minus
 * buttons change the quantity while held, and SellFromStock pays out and removes the items. The
 * counters are stored XOR-masked in their fields and read through properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StockSellWindow : Window
{
    public Image ItemIcon;
    public TextMeshProUGUI itemCountLabel;
    public TextMeshProUGUI sellCountLabel;
    public TextMeshProUGUI priceCountLabel;
    public TextMeshProUGUI itemNameLabel;
    public TextMeshProUGUI PriceTitleLabel;
    public TextMeshProUGUI sellButtonTitle;
    
    [SerializeField] GameObject _window;
    [SerializeField] TweenScale _tweenScale;

    private int sid;

    private int oneCost;
    private int sellPrice;
    private int startCount;
    private int haveCount;
    private int sellCount;
    private StockItem stockItem;
    
    /// <summary>
    /// Mask for the counter fields; Awake replaces this default with a generated key.
    /// </summary>
    private int XORKey = -1;

    /// <summary>
    /// Each counter field holds value ^ XORKey and each read XORs again, so it returns what was set
    /// because x ^ k ^ k == x; with key 6, setting 5 stores 3 and reading gives 5. Access the
    /// fields only through these properties.
    /// </summary>
    public int OneCost
    {
        get
        {
            return oneCost ^ XORKey;
        }
        set
        {
            oneCost = value ^ XORKey;
        }
    }

    public int StartCount
    {
        get
        {
            return startCount ^ XORKey;
        }
        set
        {
            startCount = value ^ XORKey;
        }
    }

    public int SellCount
    {
        get
        {
            return sellCount ^ XORKey;
        }
        set
        {
            sellCount = value ^ XORKey;
        }
    }

    public int HaveCount
    {
        get
        {
            return haveCount ^ XORKey;
        }
        set
        {
            haveCount = value ^ XORKey;
        }
    }
    
    private void Awake()
    {
        XORKey = KeyGenerator.GenerateXORKey();
    }

    public void Initialization (int sid, int count, StockItem stockItem)
    {
        // Clears held-button flags left from a previous opening so no repeat loop continues.
        isMinusClick = isPlusClick = false;
        this.stockItem = stockItem;
        this.sid = sid;
        StartCount = count;
        SellCount = 1;
        
        // If looking up the cost throws, the window closes and the labels keep their old values.
        try
        {
            OneCost = StorageManager.GetSid(sid).cost;        
        }
        catch (Exception)
        {
            CloseWindow();
            return;
        }
       
        // HaveCount is always StartCount minus SellCount: with 5 in stock it starts at 4, and the
        // price label shows the cost of one unit.
        HaveCount = StartCount - SellCount;

        ItemIcon.sprite = SpriteManager.instance.GetSprite(sid.ToString());
        priceCountLabel.text = (SellCount * OneCost).ToString();
        itemCountLabel.text = HaveCount.ToString();
        sellCountLabel.text = SellCount.ToString();
        itemNameLabel.text = StorageManager.GetSidTitle(sid);
        PriceTitleLabel.text = Lang.localeDictionary["flash:1382952380131"];
        sellButtonTitle.text = Lang.localeDictionary["flash:1382952380277"];
    }
    
    bool isPlusClick=false;
    bool isMinusClick=false;
    
    public int count1 = 1;
    public int count10 = 10;

    /// <summary>
    /// Steps once on press; the coroutine then repeats while the button is held, until PlusClickUp
    /// stops all coroutines.
    /// </summary>
    public void PlusClickDown()
    {
        
        isPlusClick=true;
        StartCoroutine(PlusOne());
    }
    
    public void PlusClickUp()
    {
        isPlusClick=false;

        StopAllCoroutines();
    }
    public void MinusClickDown()
    {
        isMinusClick=true;
        StartCoroutine(MinusOne());
    }
    
    public void MinusClickUp()
    {
        isMinusClick=false;

        StopAllCoroutines();
    }
    /// <summary>
    /// Raises the quantity by count1 while it is below StartCount, waits one second, then repeats
    /// every 0.1 seconds while held. With 5 in stock the quantity climbs 1, 2, ... 5 and stops,
    /// while HaveCount falls to 0.
    /// </summary>
    IEnumerator PlusOne()
    {
        if (SellCount < StartCount)
        {
            SellCount += count1;
            HaveCount -= count1;
        }
        
        SoundManager.Instance.PlaySingle("Click");
        itemCountLabel.text = HaveCount.ToString();
        sellCountLabel.text = SellCount.ToString();
        priceCountLabel.text = (SellCount * OneCost).ToString();
        
        yield return new WaitForSeconds(1f);
        
        while (isPlusClick)
        {
            if (SellCount < StartCount)
            {
                SellCount += count1;
                HaveCount -= count1;
            }
            itemCountLabel.text = HaveCount.ToString();
            sellCountLabel.text = SellCount.ToString();
            priceCountLabel.text = (SellCount * OneCost).ToString();
            
            yield return new WaitForSeconds(0.1f);
        }
        
    }
    
    /// <summary>
    /// Mirror of PlusOne that lowers the quantity; the != 1 check keeps at least one item selected.
    /// </summary>
    IEnumerator MinusOne()
    {

        if (SellCount <= StartCount && SellCount != 1)
        {
            SellCount -= count1;
            HaveCount += count1;
        }
        
        SoundManager.Instance.PlaySingle("Click");
        itemCountLabel.text = HaveCount.ToString();
        sellCountLabel.text = SellCount.ToString();
        priceCountLabel.text = (SellCount * OneCost).ToString();
        yield return new WaitForSeconds(1f);
        
        while (isMinusClick)
        {
            if (SellCount <= StartCount && SellCount != 1)
            {
                SellCount -= count1;
                HaveCount += count1;
            }
            itemCountLabel.text = HaveCount.ToString();
            sellCountLabel.text = SellCount.ToString();
            priceCountLabel.text = (SellCount * OneCost).ToString();
            
            
            yield return new WaitForSeconds(0.1f);
        }
        
    }

    /// <summary>
    /// Pays SellCount * OneCost coins, e.g. 3 items at 10 coins give 30. It spawns at most five
    /// coin visuals from the price label, removes the items and reports the sale to quests twice,
    /// once for the item's sid and once for a fixed sid.
    /// </summary>
    public void SellFromStock()
    {
        
        
        SoundManager.Instance.PlaySingle("Click");
        
        sellPrice = SellCount * OneCost;

		var treasureCreator = UITreasure.CreateSpawner(priceCountLabel.transform.position);
		treasureCreator.GenerateTreasure<UIDropItem>(Sid.Coin, Mathf.Min(sellPrice, 5));
        Stock.instance.Add(Sid.Coin, sellPrice);

        Stock.instance.Take(sid,SellCount);

        QuestManager.instance.CheckAction("stock", "sell", sid.ToString(), 0, SellCount);
        QuestManager.instance.CheckAction("stock", "sell", "139", 0, SellCount);

        CloseWindow();
    }
    
    public override void OpenWindow(int id = 0, Hashtable contentParams=null)
    {
		base.OpenWindow(id);
        // Expects sid and count as ints and stockItem in contentParams.
        Initialization((int)contentParams["sid"], (int)contentParams["count"],
            contentParams["stockItem"] as StockItem);
        // Restarts the scale tween from its beginning on each opening.
        _tweenScale.ResetToBeginning();
        _tweenScale.PlayForward();
    }
    
    public override void CloseWindow(bool CascadeClose = false)
    {
        
        base.CloseWindow(CascadeClose);
    }
}
