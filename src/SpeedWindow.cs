/*
 * Shows the remaining time of a unit's timed work and lets the player finish it early for gems, or
 * start a fertilize hand instead when the unit is a field tile. OpenWindow reads the start and
 * finish times, Initialization sets the price, labels and progress bar and starts the Tick
 * coroutine, and RefreshTime re-syncs the countdown each time server time is synchronized. Click
 * routes to SpeedUp, which asks for confirmation before ConfirmedSpeedUp spends gems and finishes
 * the unit's work. In tutorial mode Help disables every child button except clickButton, and
 * CloseWindow enables them again.
 */
using System;
using System.Collections;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpeedWindow : Window
{
	[SerializeField] private GameObject clickButton;
	[SerializeField] private TextMeshProUGUI speedUnitName;
	[SerializeField] private TextMeshProUGUI leftTimeLabel;
	[SerializeField] private TextMeshProUGUI speedPrice;
	[SerializeField] private TextMeshProUGUI speedLabel;
	[SerializeField] private Image objectSprite;
	[SerializeField] private Image progressBar;
	[SerializeField] private TextMeshProUGUI descriptionLabel;

	/// <summary>
	/// Drag threshold as a fraction of the screen; Start converts it to pixels once, e.g. x 0.1 on
	/// a 1920-pixel-wide screen becomes 192.
	/// </summary>
	public Vector2 delta;
	public int startTime;
	public int finishTime;
	public int leftTime;
	
	[SerializeField] private TextMeshProUGUI leftTimeDescriptionLabel;
	
	[SerializeField] private GameObject freepartGo;
	[SerializeField] private GameObject priceGo;
	[SerializeField] private TextMeshProUGUI fertilizeButtonLabel;

	/// <summary>
	/// Gem cost shown on the button and taken by ConfirmedSpeedUp; Help can set it to 0.
	/// </summary>
	private int speedPriceCount;
	
	/// <summary>
	/// Kept as a float so leftTime / allTime divides in floating point instead of truncating to 0
	/// or 1.
	/// </summary>
	private float allTime;
	
	private Unit pickedUnit;

	private TutorialButton tutorialbuttonclose;

	/// <summary>
	/// True shows the free part and hides the price part, false does the reverse, so exactly one of
	/// the two is active.
	/// </summary>
	private void SetSpeedButton(bool free)
	{
		if (free)
		{
			NGUITools.SetActive(priceGo, false);
			NGUITools.SetActive(freepartGo, true);
		}
		else
		{
			NGUITools.SetActive(priceGo, true);
			NGUITools.SetActive(freepartGo, false);
		}
		
	}

	private void Initialization(int startTime, int finishTime, Unit INpickedUnit = null, int INproductsid = 0, bool noSprite = false)
	{
		speedLabel.text = Lang.localeDictionary["flash:1382952380104"];
		leftTimeDescriptionLabel.text = Lang.localeDictionary["flash:1382952380320"];	
	
		fertilizeButtonLabel.text = Lang.localeDictionary["flash:1382952380104"];
		this.startTime = startTime;
		this.finishTime = finishTime;

		// Durations up to one hour cost 1 gem and longer ones cost 2: 3600 seconds costs 1, 3601
		// costs 2.
		if (finishTime - startTime <= 3600)
		{
			speedPriceCount = 1;
		}
		else
		{
			speedPriceCount = 2;
		}
		
		speedPrice.text = speedPriceCount.ToString();
		
		// Without an explicit unit, the unit currently picked by the raycast is used.
		if (INpickedUnit == null)
		{
			pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		}
		else
		{
			pickedUnit = INpickedUnit;
		}
		// Field tiles get the free button because Click sends them to CreateHand instead of
		// spending gems.
		SetSpeedButton(pickedUnit is FieldTile);
		speedUnitName.text = StorageManager.GetSidTitle(int.Parse(pickedUnit.sid));
		objectSprite.gameObject.SetActive(false);
		allTime = finishTime - startTime;
		int now = UnixTime.instance.GetNowTime();
		leftTime = finishTime - now;

		leftTimeLabel.text = TimeConverter.timeToString(leftTime);
		// The fill is the elapsed share: with start 0, finish 7200 and now 1800, leftTime is 5400
		// and the bar shows 1 - 0.75 = 0.25.
		progressBar.fillAmount = 1 - (leftTime / allTime);
		StartCoroutine("Tick");
		
	}
	
	/// <summary>
	/// In tutorial mode, leaves only clickButton enabled, registers it with the tutorial controller
	/// and shows an arrow on it; with freeSpeed the price becomes 0 and the free button shows.
	/// Outside the tutorial it does nothing.
	/// </summary>
	public void Help(bool freeSpeed = false)
	{
		if (UserController.instance.isTutorial)
		{
			var buttons = GetComponentsInChildren<Button>();
			foreach(var button in buttons)
			{
				button.enabled = false;
			}
			clickButton.GetComponent<Button>().enabled = true;
			TutorialController.instance.AddTutorialClickToButton(clickButton.GetComponent<Button>());
			// Reuses an existing TutorialButton or adds one, so repeated calls do not stack
			// components.
			tutorialbuttonclose = clickButton.gameObject.GetComponent<TutorialButton>();
			if (tutorialbuttonclose == null)
			{
				tutorialbuttonclose = clickButton.gameObject.AddComponent<TutorialButton>();
			}
			if (freeSpeed)
			{
				speedPriceCount = 0;
				speedPrice.text = string.Empty;
				SetSpeedButton(true);
			}
			tutorialbuttonclose.AddArrow(true, false);
			tutorialbuttonclose.CheckButton();
		}
	}
	
	/// <summary>
	/// Counts down one step per second, redrawing the label and bar, and closes the window at zero
	/// unless the tutorial is running.
	/// </summary>
	private IEnumerator Tick()
	{
		// An already expired timer is raised to 1 so the loop runs at least once before the window
		// closes.
		if (leftTime < 1)
		{
			leftTime = 1;
		}
		while (leftTime > 0)
		{
			yield return new WaitForSeconds(1f);
			leftTime--;
			if (leftTime < 0 )
			{
				leftTime = 0;
			}
			progressBar.fillAmount = 1 - (leftTime / allTime);
			leftTimeLabel.text = TimeConverter.timeToString(leftTime);
		}

		if (!UserController.instance.isTutorial)
		{
			CloseWindow();
		}
	}
	
	void Start()
	{
		delta.x *= Screen.width;
		delta.y *= Screen.height;
	}
	
	
	/// <summary>
	/// Closes once the touch's total drag on either axis reaches the pixel threshold set in Start.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		Vector2 Offset = new Vector2(Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x, Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y);

		if(Offset.x >= 0 || Offset.y >= 0)
		{
			CloseWindow();
		}
	}

	public void FadeZoneClick()
	{
		if (!UserController.instance.isTutorial)
		{
			CloseWindow();
		}
	}

	/// <summary>
	/// CloseWindow runs after either branch; the confirm dialog opened by SpeedUp calls back into
	/// ConfirmedSpeedUp, which still uses pickedUnit.
	/// </summary>
	public override void Click()
	{
		SoundManager.Instance.PlaySingle("Click");
		if (pickedUnit is FieldTile)
		{
			CreateHand();
		}
		else
		{
			SpeedUp();
		}
		CloseWindow();
	}
	
	/// <summary>
	/// With enough gems, opens a confirm dialog that calls ConfirmedSpeedUp; otherwise closes and
	/// opens the gem purchase windows.
	/// </summary>
	private void SpeedUp()
	{

		int haveResource = Stock.instance.GetMaterialCount(Sid.Gem);

		if (haveResource>=speedPriceCount)
		{
			WindowManager.instance.helper.OpenConfirmWindow(Sid.Gem, speedPriceCount, ConfirmedSpeedUp);
		}
		else
		{
		    CloseWindow();
		    WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
		}
	}
	
	/// <summary>
	/// Reports the boost to achievements and quests, takes the gems along with statistics data
	/// describing the unit, then makes the unit finish its work.
	/// </summary>
	public void ConfirmedSpeedUp()
	{
		AchivementManager.instance.CheckAction("boost", "boost", 0, 1);
		QuestManager.instance.CheckAction("building", "boost", pickedUnit.sid, 0.5f, 1);
		StatData data = new StatData()
		{
			StatType = StatisticType.Object, 
			Controller = pickedUnit.type,
			Action = "speedUp",
			Sid = pickedUnit.sid,
        };
		
		Stock.instance.Take(Sid.Gem, speedPriceCount, data);
	
		pickedUnit.FinishWork();
	}

	private void CreateHand()
	{	
		if (pickedUnit is FieldTile)
		{
			(pickedUnit as FieldTile).CreateHand(pickedUnit as IHandCallerV2, ActionHandType.FertilizeClick);
		}
	}

	
	/// <summary>
	/// Recomputes the remaining time from the server clock, and a result at or below zero becomes 1
	/// so Tick ends on its next step. Tick keeps counting down from this value.
	/// </summary>
	public override void RefreshTime ()
	{
		allTime = finishTime-startTime;
		leftTime = finishTime - UnixTime.instance.GetNowTime();
		
		if (leftTime <= 0)
		{
			leftTime = 1;	
		}

		leftTimeLabel.text=TimeConverter.timeToString(leftTime);		
		progressBar.fillAmount = 1 - (leftTime / allTime);
	}
	
	/// <summary>
	/// Accepts either startTime and finishTime keys, which use the raycast-picked unit, or unit,
	/// timer and outsid keys, where the timer supplies the times. An optional capacity key changes
	/// the description.
	/// </summary>
	public override void OpenWindow(int id = 0, System.Collections.Hashtable contentParams=null)
	{
		base.OpenWindow(id);

		if (contentParams.Contains("startTime"))
		{
			Initialization((int)contentParams["startTime"], (int)contentParams["finishTime"]);
		}
		else if (contentParams.Contains("unit"))
		{
			int startTime, endTime;
			Unit unit = (Unit) contentParams["unit"];

			ITimer timerObj = (ITimer)contentParams["timer"];
			timerObj.GetTimerStatus(out startTime,out endTime);
			Initialization(startTime, endTime, unit, (int)contentParams["outsid"]);
		}
		else
		{
			Debug.LogError("No key in speedwindow");
		}
		
		if (contentParams.Contains("capacity"))
		{
			descriptionLabel.text = Locale.__e("flash:1403797940774") + " " + ((int)contentParams["capacity"]).ToString();
		}
		else
		{
			descriptionLabel.text = Locale.__e("flash:1382952380165");
		}

		
		// Scales in from zero over half a second; CloseWindow restores the scale if the window
		// closes mid-animation.
		iTween.ScaleFrom(gameObject, iTween.Hash(
			"scale", Vector3.zero, 
			"time", 0.5f
		));
		
		// Removed again in CloseWindow, so each open must be paired with a close or handlers stack
		// up.
		UnixTime.OnServerTimeSync += RefreshTime;
	}
	
	public override void CloseWindow(bool CascadeClose = false)
	{
		// Undoes the button disabling done by Help.
		if (UserController.instance.isTutorial)
		{
			var buttons = GetComponentsInChildren<Button>();
			foreach(var button in buttons)
			{
				button.enabled = true;
			}
		}
		base.CloseWindow(CascadeClose);
	    if (transform.localScale.x < 1)
	    {
	        transform.localScale = new Vector3(1f, 1f, 1f);
	    }
	    UnixTime.OnServerTimeSync -= RefreshTime;
	}
}
