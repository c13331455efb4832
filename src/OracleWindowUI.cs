/*
 * Runs a daily prediction window for the Oracle unit picked in the world, drawing its rewards from
 * storage entry 679. OpenWindow reads the picked Oracle and fills the labels. It then passes the
 * result of an IsTomorrowComing check on the Oracle's crafted time to Initialization as the free
 * flag. In paid mode, Update redraws a countdown to the next day every frame. GiveTreasure stamps
 * crafted, grants a random reward and switches the window to paid mode. BuyTreasure charges one
 * gem through a confirm window before calling GiveTreasure.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OracleWindowUI : Window
{
    [SerializeField] private Sprite _undefinedImage;
    
    [SerializeField] private Image _itemIcon;
    [SerializeField] private TweenScale _itemTween;
    
    [SerializeField] private TextMeshProUGUI _ItemCountLabel;
    [SerializeField] private TextMeshProUGUI _WindowNameLabel;
    
    [SerializeField] private TextMeshProUGUI _WindowLabel;
    
    [SerializeField] private GameObject _freeButton;
    [SerializeField] private TextMeshProUGUI _freeButtonLabel;
    [SerializeField] private GameObject _chargeButton;
    [SerializeField] private TextMeshProUGUI _chargeButtonLabel;
    
    [SerializeField] private GameObject _timer;
    [SerializeField] private TextMeshProUGUI _timeLabel;
    [SerializeField] private TextMeshProUGUI _timeCount;
    /// <summary>
    /// Chooses between the local and non-local UnixTime calls. OpenWindow sets it to false before
    /// anything reads it, so the non-local calls are used once the window is open.
    /// </summary>
    [SerializeField] private bool _localTime = true;
    
    private DateTime date;
    
    /// <summary>
    /// True in paid mode. Update refreshes the countdown only while it is set.
    /// </summary>
    private bool _timerEnable = true;
    
    /// <summary>
    /// Set in OpenWindow. GiveTreasure and the BuyTreasure callback both dereference it, so they
    /// need the window to have been opened.
    /// </summary>
    private Oracle _core;

    private void Awake()
    {

    }

    public void Initialization(bool isfree)
    {
        _freeButton.SetActive(isfree);
        _chargeButton.SetActive(!isfree);
        // Free mode shows only the free button and hides and stops the timer. Paid mode shows the
        // charge button and a running countdown.
        _timerEnable = !isfree;
        _timer.SetActive(!isfree);
    }
    
    private void Update()
    {
        if(_timerEnable)
        {
            if(_localTime)
            {
                date = UnixTime.instance.DateTimeFromUnixTime(UnixTime.instance.GetLocalTommorowTime() - UnixTime.instance.GetNowTimeLocal());
            }
            else
            {
                date = UnixTime.instance.DateTimeFromUnixTime(UnixTime.instance.GetTommorowTime() - UnixTime.instance.GetNowTime());
            }
            
            // Only hours, minutes and seconds are read, so whole days in the span are dropped. The
            // "0#" format pads each field to two digits, so 1, 2 and 5 show as "01:02:05".
            _timeCount.text = date.Hour.ToString("0#") + ":" + date.Minute.ToString("0#") + ":" + date.Second.ToString("0#");
        }
    }
    
    public void GiveTreasure()
    {
        if(_localTime)
        {
            // The crafted stamp is what OpenWindow later checks to decide whether the free button
            // is offered.
            _core.crafted = UnixTime.instance.GetLocalTommorowTime();
        }
        else
        {
            _core.crafted = UnixTime.instance.GetTommorowTime();
        }
        
        // Range with int arguments excludes the maximum, so four rewards give an index from 0 to
        // 3. The same index selects the text key, _rewardSid and _rewardCount, so these must line
        // up; a shorter _rewardSid would throw.
        int randomView = UnityEngine.Random.Range(0, StorageManager.storagelist.GetOracle(679)._rewardCount.Count);
        
        _WindowLabel.text = Locale.__e("storage:679:predictions:text:" + randomView.ToString() + ":text");

        int currentSid = StorageManager.storagelist.GetOracle(679)._rewardSid[randomView];
        int currentAmount = StorageManager.storagelist.GetOracle(679)._rewardCount[randomView];
        
        Stock.instance.Add(currentSid, currentAmount);
        
        _itemIcon.sprite = SpriteManager.instance.GetSprite(currentSid);
        _ItemCountLabel.gameObject.SetActive(true);
        _ItemCountLabel.text = "x" + currentAmount.ToString();
        
        var spawner = UITreasure.CreateSpawner(_itemIcon.transform.position);
        spawner.GenerateTreasure<UIDropItem>(currentSid, currentAmount);
        
        // The tween is rewound before playing so it runs again on every reward.
        _itemTween.ResetToBeginning();
        _itemTween.PlayForward();
        
        Initialization(false);
    }
    
    public void BuyTreasure()
    {
        // With fewer than one gem the purchase window opens instead. Otherwise the gem is taken
        // and the reward given only inside the confirm callback.
        if(Stock.instance.GetMaterialCount(Sid.Gem) < 1)
        {
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
            
            return;
        }
        else
        {
            WindowManager.instance.helper.OpenConfirmWindow(Sid.Gem, 1, () =>
            {
                StatData statData = new StatData
                {
                    StatType = StatisticType.Object,
                    Controller = _core.type,
                    Action = "speedUp",
                    Sid = _core.sid
                };
                
                Stock.instance.Take(Sid.Gem, 1, statData);
                
                GiveTreasure();
            });
        }
    }
    
    public override void OpenWindow(int id, Hashtable contentParams)
    {
        _localTime = false;
        
        base.OpenWindow(id, null);
        
        // Resets the icon to the placeholder and hides the count, so a previous reward is not
        // shown on reopening.
        _itemIcon.sprite = _undefinedImage;

        _core = RaycastThrow.Instance.pickedUnit.GetComponent<Oracle>();

        _ItemCountLabel.gameObject.SetActive(false);
        _WindowLabel.text = Locale.__e("storage:679:description");
        
        _timeLabel.text = Lang.localeDictionary["flash:1477995682038"];
        _chargeButtonLabel.text = Lang.localeDictionary["flash:1441760006423"];
        _freeButtonLabel.text = Lang.localeDictionary["flash:1406539345347"];
        
        _WindowNameLabel.text = Locale.__e("storage:679:title");

        if(_localTime)
        {
            Initialization(UnixTime.instance.IsTomorrowComingLocale(_core.crafted));
        }
        else
        {
            Initialization(UnixTime.instance.IsTomorrowComing(_core.crafted));
        }
    }
    
    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
    }
}
