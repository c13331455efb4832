/*
 * Offers to speed up, for gems, the production timer of the unit picked through RaycastThrow. It
 * shows the time left, a progress bar and icons for what the unit makes. OpenWindow reads
 * startTime and finishTime from its parameters and calls Initialization, which sets the price,
 * picks a layout by unit type and starts the Tick coroutine. Click either starts a manure hand for
 * field tiles, or checks the gem balance and asks for confirmation, after which SpeedUp takes the
 * gems and finishes the unit's work. The window closes when the timer runs out, on a click on its
 * own collider, or on a drag past the threshold in delta.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class SpeedWindowExtended : Window
{
		public UI2DSprite mainBack;
		public GameObject clickButton;
		public GameObject capacitymodule;
		public GameObject timermodule;
		public GameObject fertilizeButton;
		
		public UILabel speedPrice;
		public UILabel speedUnitName;
		public UILabel leftTimeLabel;
		public UILabel timeleftLabel;
		public UILabel disappearTimeTitleLabel;
		public UILabel disappearTimeLabel;
		public UILabel descriptionlabel;
		public UILabel speedLabel;
		public UISprite progressBar;
		
		public UI2DSprite fromIcon;
		public UI2DSprite toIcon;
		
		/// <summary>
		/// Set in the inspector as fractions of the screen; Start turns it into pixels for OnDrag.
		/// </summary>
		public Vector2 delta;
		public int startTime;
		public int finishTime;
		public int leftTime;
		
		private bool needAdd = false;
		/// <summary>
		/// Gem price: 1 for work lasting up to an hour, 2 for longer work.
		/// </summary>
		private int speedPriceCount;
		
		/// <summary>
		/// Total work length in seconds, the denominator of the progress bar.
		/// </summary>
		private float allTime;
		
		private Unit pickedUnit;
		
		private void Initialization(int startTime, int finishTime)
		{
			// A 5400-second job costs 2 gems, while exactly 3600 seconds still costs 1.
			if (finishTime - startTime <= 3600)
			{
				speedPriceCount = 1;
			}
			else 
			{
				speedPriceCount = 2;
			}
			
			NGUITools.SetActive(clickButton, true);
			speedLabel.text = Locale.__e("flash:1382952380104", null);
			speedPrice.text = speedPriceCount.ToString();

		
			this.startTime = startTime;
			this.finishTime = finishTime;
		
			speedUnitName.text = Locale.__e("storage:"+ RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid + ":title", null);
			
			// Stored for the helper methods below, which read its sid, type and capacity.
			pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
			
			
			// Fields show the fertilize button instead of the gem button; animals and twigwams get
			// their own layouts, and other types only set the produce icons.
			switch (pickedUnit.type)
			{
			case "field":
				NGUITools.SetActive(clickButton, false);
				NGUITools.SetActive(fertilizeButton, true);
				break;
			case "animal":
				NGUITools.SetActive(clickButton, true);
				NGUITools.SetActive(fertilizeButton, false);
				
				
				timeleftLabel.text = Lang.localeDictionary["flash:1419604104376"];
					disappearTimeTitleLabel.text = Lang.localeDictionary["flash:1403797940774"];
				
					SetAnimalDesign(); //every animal has different design	 	
					
					SwitchForAnimalsAndTrees();
				

				break;
			case "twigwam":
				NGUITools.SetActive(clickButton, true);
				NGUITools.SetActive(fertilizeButton, false);
				
				// The label names what this twigwam produces, inserted at %s.
				string pro = StorageManager.GetSidTitle(StorageManager.storagelist.GetWigwam(int.Parse(pickedUnit.sid)).outs);
				timeleftLabel.text = Lang.localeDictionary["flash:1475757914609"].Replace("%s", pro);
				
				SetWigwamDesign();

				SwitchForGoldenAndWalken();
				
				
				break;
				
			default:
				NGUITools.SetActive(clickButton, true);
				NGUITools.SetActive(fertilizeButton, false);
				
				SwitchForGoldenAndWalken();
				break;
			}

			allTime = finishTime - startTime;
			leftTime = finishTime - UnixTime.instance.GetNowTime();

			leftTimeLabel.text = TimeConverter.timeToString(leftTime);
			
			// Pulls the bar's right edge in by 240 at the start and by 0 at the end, so the bar
			// fills as time passes; with allTime 3600 and leftTime 1800 the offset is -120.
			progressBar.rightAnchor.absolute = (int)((float)(-240 * leftTime / allTime));
			
			StartCoroutine("Tick");
		}
		
		private void SetAnimalDesign()
		{
			Debug.Log("SetAnimalDesign");
			
			capacitymodule.SetActive(true);
		
			// The animal layout enlarges the backing to 550 by 520 to fit the capacity module,
			// which the twigwam layout hides at 460 high.
			Background.GetComponent<UISprite>().SetDimensions(550,520);
			
			
			// set icon to definite animal
			fromIcon.sprite2D = SpriteManager.instance.GetSprite(pickedUnit.sid);
			SpriteManager.MakeSpritePerfectBigger(fromIcon, 150, 150);
			SpriteManager.MakeSpritePerfectBigger(toIcon, 150, 150);
			
			timermodule.transform.localPosition = new Vector3(0,-20,0);
		}
		
		private void SetWigwamDesign()
		{
			Debug.Log("SetWigwamDesign");
			capacitymodule.SetActive(false);
			
			Background.GetComponent<UISprite>().SetDimensions(550,460);
			
			timermodule.transform.localPosition = new Vector3(0,-18,0);
		}	
		
		private void SwitchForAnimalsAndTrees()
		{
			Debug.Log("SwitchForAnimalsAndTrees");
			string sid = pickedUnit.sid;
			
			fromIcon.GetComponent<ClickTipOnCollider>().Initialization(gameObject, int.Parse(sid), false, false);
			disappearTimeLabel.text = (pickedUnit.capacity - 1).ToString();
			StorageList.AnimalData aData = StorageManager.storagelist.AnimalBySid(int.Parse(sid));
			int outsid = 0;
			// Keeps the last output sid that is not a currency; if every output is a currency, the
			// to-icon uses sid 0.
			for (int i = 0; i < aData.outsid.Count; i++)
			{
				if (!Stock.IsCurrency(aData.outsid[i]))
				{
					outsid = aData.outsid[i];
				}
			}
			
			toIcon.sprite2D = SpriteManager.instance.GetSprite(outsid.ToString());
			toIcon.GetComponent<ClickTipOnCollider>().Initialization(gameObject, outsid, false, false);
		}
		
		private void SwitchForGoldenAndWalken()
		{
			Debug.Log("SwitchForGoldenAndWalken");
			
			// Only Golden units set needAdd, which is passed to the treasure generator.
			if (pickedUnit is Golden)
			{
				needAdd = pickedUnit.GetComponent<Golden>().needAdditional;
			}
			
			string sid = pickedUnit.sid;
			
			fromIcon.sprite2D = SpriteManager.instance.GetSprite(sid);
            fromIcon.GetComponent<ClickTipOnCollider>().Initialization(gameObject, int.Parse(sid), false, false);
			
			
			string tid = StorageManager.GetSid(int.Parse(sid)).treasure;
			// Generates the unit's treasure to learn what it yields. The to-icon shows the last
			// key enumerated, and a gem anywhere among the keys hides the gem speed-up button.
			Dictionary<int, int> td = new Dictionary<int, int>(Treasures.instance.Generate(tid, needAdd, Treasures.TreasureType.SIMPLE));
			
			int _toSid = 0;
			bool _diamondPresence = false;
		    foreach (KeyValuePair<int, int> item in td)
			{	  
				_toSid = item.Key;
				if(_toSid == Sid.Gem)
				{
					_diamondPresence = true;
				}
				
			}
		
			if (_diamondPresence)
			{
				NGUITools.SetActive(clickButton, false);
			}

			toIcon.sprite2D = SpriteManager.instance.GetSprite(_toSid.ToString());
			toIcon.GetComponent<ClickTipOnCollider>().Initialization(gameObject, _toSid, false, false);
			
			SpriteManager.MakeSpritePerfect(fromIcon, 150, 150);
			SpriteManager.MakeSpritePerfect(toIcon, 150, 150);
		}
		
		private IEnumerator Tick()
		{
			// Clamping to at least 1 makes the loop run once, so the window stays open for a
			// second even if the work has already ended.
			if (leftTime < 1)
			{
				leftTime = 1;
			}
			while (leftTime > 0)
			{
				yield return new WaitForSeconds(1);
				leftTime--;
				if (leftTime < 0)
				{
					leftTime = 0;
				}
				progressBar.rightAnchor.absolute = (int)((float)(-240 * leftTime / allTime));
				leftTimeLabel.text = TimeConverter.timeToString(leftTime);
			}
			
			CloseWindow();
		}
		
		private void Start()
		{
			// With delta (0.1, 0.1) on a 1000 by 800 screen, the thresholds become 100 and 80
			// pixels.
			delta.x *= Screen.width;
			delta.y *= Screen.height;
		}

		private void OnDrag(Vector2 delta)
		{
			// Subtracts the thresholds from the absolute total drag; a non-negative result on
			// either axis means the drag went far enough to close the window.
			Vector2 currentTouch = new Vector2(System.Math.Abs(UICamera.currentTouch.totalDelta.x) - this.delta.x, System.Math.Abs(UICamera.currentTouch.totalDelta.y) - this.delta.y);
			
			
			if (currentTouch.x >= 0 || currentTouch.y >= 0)
			{
				CloseWindow();
			}
		}
		
		private void OnClick()
		{
			CloseWindow();
		}
		
		public override void Click()
		{
			SoundManager.Instance.PlaySingle("Click");
			
			// Fields are boosted with manure through the hand tool instead of with gems.
			if (pickedUnit is FieldTile)
			{
				CreateHand();
				CloseWindow();
			}
			else
			{
				CheckGems();
			}
		}
		void SetMultiWordLable()
		{	
			
			
			string tmpName = StorageManager.GetSidTitle(int.Parse(RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid));
			
			if (tmpName.Contains(" ") || tmpName.Contains("\n"))
			{
				speedUnitName.gameObject.transform.localPosition = new Vector3(speedUnitName.gameObject.transform.localPosition.x, 250, speedUnitName.gameObject.transform.localPosition.z);			
				
				speedUnitName.overflowMethod = UILabel.Overflow.ResizeFreely;
				
				StringBuilder garboSb = new StringBuilder(tmpName);
				
				int n = tmpName.IndexOf(" ");
				
				
				garboSb[n] = '\n';
				
				tmpName = garboSb.ToString();
				
				speedUnitName.maxLineCount = 2;
				speedUnitName.fontSize = 31;
				speedUnitName.spacingY = -27;
				speedUnitName.text = tmpName;	
			}
			else 
			{			
				speedUnitName.gameObject.transform.localPosition = new Vector3(speedUnitName.gameObject.transform.localPosition.x, 250, speedUnitName.gameObject.transform.localPosition.z);
				speedUnitName.fontSize = 50;
				speedUnitName.maxLineCount = 1;
				speedUnitName.text = tmpName;
				speedUnitName.spacingY = 0;
				speedUnitName.overflowMethod = UILabel.Overflow.ResizeFreely; 
							
			}
			
			if (RaycastThrow.Instance.pickedUnit.GetComponent<Unit>() is Animal || 
				RaycastThrow.Instance.pickedUnit.GetComponent<Unit>() is FoodPlant)
				speedUnitName.gameObject.transform.localPosition = new Vector3(0, 300, 0);
		
			else
				speedUnitName.gameObject.transform.localPosition =new Vector3(0, 226, 0);
		
		}
		
		
		public void SpeedUp()
		{		
			// Statistics record what was sped up and go along with the gem withdrawal.
			StatData statData = new StatData();
			statData.StatType =StatisticType.Object;
			statData.Controller = pickedUnit.type;
			statData.Action="speedUp";
			statData.Sid = pickedUnit.sid;
			
			
			Stock.instance.Take(Sid.Gem, speedPriceCount,statData);
			AchivementManager.instance.CheckAction("boost","boost",0,1);
			pickedUnit.GetComponent<Unit>().FinishWork();
			CloseWindow();
		}
		
		private void CheckGems()
		{
			// Too few gems opens the purchase flow; otherwise a confirmation window is opened with
			// SpeedUp as its callback.
			if (Stock.instance.GetMaterialCount(Sid.Gem) < speedPriceCount)
			{
				WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
				return;
			}
				
				WindowManager.instance.helper.OpenConfirmWindow(Sid.Gem, speedPriceCount, SpeedUp);
		}
		
		private void CreateHand()
		{
			Unit unit = pickedUnit.GetComponent<Unit>();
			// The unit is handed over as IHandCallerV2, with the manure sid passed as a string.
			Hand.instance.CreateHand(unit as IHandCallerV2, Sid.Manure.ToString());
		}
		
		public override void RefreshTime()
		{
			// Recomputes from the absolute finish time on server sync, and clamps to 1 so Tick
			// makes one more step and then closes.
			allTime = finishTime - startTime;

			leftTime = finishTime - UnixTime.instance.GetNowTime();
			if (leftTime <= 0)
			{
				leftTime = 1;
			}
			
			leftTimeLabel.text = TimeConverter.timeToString(leftTime);
			progressBar.rightAnchor.absolute = (int)((float)(-240 * leftTime / allTime));
		}
		
		public override void OpenWindow(int id, Hashtable contentParams = null)
		{
			base.OpenWindow(id, null);
			
			// contentParams must hold boxed ints under "startTime" and "finishTime"; unboxing any
			// other type throws.
			Initialization((int)contentParams["startTime"], (int)contentParams["finishTime"]);
			
			iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
			
			UnixTime.OnServerTimeSync += RefreshTime;
		}
		
		public override void CloseWindow(bool CascadeClose = false)
		{
			base.CloseWindow(CascadeClose);
			
			// Restores full scale if the window closes during its scale-in.
			if (this.transform.localScale.x < 1)
			{
				this.transform.localScale = Vector3.one;
			}
			
			// Undoes the subscription made in OpenWindow.
			UnixTime.OnServerTimeSync -= RefreshTime;
		}
}
