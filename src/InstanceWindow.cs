/*
 * A window for the selected Instance unit. It shows required items with their total gem price,
 * possible outputs, hero stands up to a configured count, and a go button. OpenWindow passes room
 * and canClick, the latter received as cantClick, to Initialization. Initialization reads GameData
 * storage[room] and spawns item widgets, which are tracked in objectsToClear and in requireItems
 * or outsItems. Picking or removing heroes updates personages, refreshes output chances and
 * re-evaluates the go button. Click starts the instance once the stands are full. CloseWindow
 * destroys all spawned objects so that the next opening starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LitJson;
using System.Linq;

public class InstanceWindow : Window
{

	public UILabel output100Label;
	public UILabel maybeLabel;
	public GameObject output100Grid;
	public GameObject maybeGrid;
	public List<GameObject> outputFullWindList;

	public UILabel outsLabel;
	public UILabel requireLabel;

	public UILabel bonusTitleLabel;
	public UILabel bonusTitleDescription;
	public UILabel bonusCountLabel;

	public UILabel needTimeLabel;
	public UILabel leftTimeLabel;
	public UILabel timerLabel;

	public UILabel heroCameLabel;
	public UILabel speedUpLabel;

	public UILabel buyButtonLabel;
	public UILabel buyButtonPriceLabel;

	public InstanceHeroStand[] heroStands;
	public GameObject startButtonParticles;
	public UILabel goButtonLabel;
	public UISprite goButtonSprite;
	public GameObject goButton;

	public GameObject[] buttons;
	public GameObject empty;
	public GameObject full;

	public GameObject instanceHeroPrefab;
	public GameObject instanceItem;
	/// <summary>
	/// Sids of the heroes currently assigned. Its count compared with personageLimit decides the go
	/// button state.
	/// </summary>
	public List<int> personages;
	public GameObject requireGrid;
	public GameObject outsGrid;
	public GameObject decorHeroesGrid;
	public Transform bonusContainer;

	public UIFont greyFont;
	public UIFont normFont;

	public int room;
	public int time;
	public int personageLimit;

	public Dictionary<int, int> require;
	public Dictionary<int, int> outs;

	public List<GameObject> outsItems;
	public List<GameObject> requireItems;
	int materialsBuyPrice;

    /// <summary>
    /// Gem cost of a speed-up, checked in Speed and taken in ConfirmedSpeed.
    /// </summary>
    int _speedPrice = 1;

	/// <summary>
	/// While true, CheckGoButton keeps the go button grey, and Initialization shows buttons[1].
	/// </summary>
	public bool notEnough;

	/// <summary>
	/// Remaining seconds, counted down by FixedUpdate. tickTime accumulates fixed time toward each
	/// one-second step.
	/// </summary>
	public int leftTime;
	public float tickTime;

	public List<InstanceHero> Heroes;
	bool goBttnActive;
	Unit pickedUnit;

	LitJson.JsonData outsJS;
	
	public void Initialization(int room, bool cantClick)
	{
		outsLabel.text = Lang.localeDictionary["flash:1393580758703"];
		requireLabel.text = Lang.localeDictionary["flash:1393580776135"];

		buyButtonLabel.text = Lang.localeDictionary["flash:1393581054047"];
		goButtonLabel.text = Lang.localeDictionary["flash:1393581021929"];

		timerLabel.text = Lang.localeDictionary["flash:1383229215303"];
		heroCameLabel.text = Lang.localeDictionary["flash:1405692111488"];
		speedUpLabel.text = Lang.localeDictionary["flash:1382952380104"];

		output100Label.text = Lang.localeDictionary["flash:1382952380000"];
		maybeLabel.text = Lang.localeDictionary["flash:1393580758703"];

		NGUITools.SetActive(goButton, true);
		goButtonSprite.spriteName = "GreyBttnSliced";
		goButton.GetComponent<UIButton>().normalSprite = "GreyBttnSliced";
		goBttnActive = false;
		goButtonLabel.bitmapFont = greyFont;

		materialsBuyPrice = 0;
		notEnough = false;
		personages.Clear();
		this.room = room;
		require = new Dictionary<int, int>();
		outs = new Dictionary<int, int>();
		// A picked unit must exist, because several later steps read components from it.
		pickedUnit = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>();
		
		// The room's config supplies time, count, require and outs.
		JsonData jsData = GameData.instance.jsonData["storage"][room.ToString()];
		time = int.Parse(jsData["time"].ToString());
		needTimeLabel.text = TimeConverter.timeToString(time);
		personageLimit = int.Parse(jsData["count"].ToString());

		// Stands at or past personageLimit have their parent hidden. For example, a limit of 2
		// with 4 stands shows only the first two.
		for (int i = 0; i < heroStands.Length; ++i)
		{
			heroStands[i].Refresh();
			if (i >= personageLimit)
			{
				NGUITools.SetActive(heroStands[i].transform.parent.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(heroStands[i].transform.parent.gameObject, true);
			}
		}

		JsonData requireJS = jsData["require"];

		ICollection<string> keys = requireJS.Keys;

		// p indexes values in the same order that Keys enumerates, so each key is paired with its
		// count by position. For example, require {"5":3,"7":1} yields item 5 with count 3 and
		// item 7 with count 1.
		int p = 0;
		foreach (string sid in keys)
		{
			GameObject tmpReq = NGUITools.AddChild(requireGrid, instanceItem);
			tmpReq.GetComponent<InstanceItem>().Initialization(int.Parse(sid), int.Parse(requireJS[p].ToString()), true);
			objectsToClear.Add(tmpReq);
			requireItems.Add(tmpReq);
			p++;
		}

		// The buy price is the sum of GetPrice over all required items.
		foreach (GameObject go in requireItems)
		{
			materialsBuyPrice += go.GetComponent<InstanceItem>().GetPrice();
		}

		buyButtonPriceLabel.text = materialsBuyPrice.ToString();

		outsJS = jsData["outs"];
		
		keys = outsJS.Keys;

		p = 0;
		foreach (string sid in keys)
		{
			GameObject tmp = NGUITools.AddChild(outsGrid, instanceItem);
			tmp.GetComponent<InstanceItem>().Initialization(int.Parse(sid), int.Parse(outsJS[p].ToString()), false);
			objectsToClear.Add(tmp);
			outsItems.Add(tmp);
			p++;
		}

		if (cantClick)
		{
			NGUITools.SetActive(empty, false);
			NGUITools.SetActive(full, true);

			// A new list is built from the unit's personages, so later edits in this window do not
			// change the unit's own list.
			personages = new List<int>(RaycastThrow.Instance.pickedUnit.GetComponent<Instance>().personages);

			foreach (GameObject go in outsItems)
			{
				go.GetComponent<InstanceItem>().RefreshChance(personages);
			}

			string instanceSid = RaycastThrow.Instance.pickedUnit.GetComponent<Instance>().sid;
			List<int> reqList = UserController.instance.getSidsFromInstance(int.Parse(instanceSid));

			foreach (int i in reqList)
			{
				GameObject tmpHero = NGUITools.AddChild(decorHeroesGrid, instanceHeroPrefab);
				tmpHero.GetComponent<InstanceHero>().Initialization(i);
				objectsToClear.Add(tmpHero);
			}
			
			decorHeroesGrid.GetComponent<UIGrid>().Reposition();

			InitializationForFull();
		}
		else
		{
			NGUITools.SetActive(empty, true);
			NGUITools.SetActive(full, false);
		}

		requireGrid.GetComponent<UIGrid>().Reposition();
		outsGrid.GetComponent<UIGrid>().Reposition();

		// With cantClick set, only buttons[0] is shown. With notEnough set, only buttons[1] is
		// shown. Otherwise both are hidden and the go button is evaluated.
		if (cantClick)
		{
			NGUITools.SetActive(buttons[0], true);
			NGUITools.SetActive(buttons[1], false);
			bonusContainer.localPosition = new Vector3(-8, 290, 0);
		}
		else if (notEnough)
		{
			bonusContainer.localPosition = new Vector3(0, 0, 0);
			NGUITools.SetActive(buttons[0], false);
			NGUITools.SetActive(buttons[1], true);
		}
		else
		{
			bonusContainer.localPosition = new Vector3(0, 0, 0);
			NGUITools.SetActive(buttons[0], false);
			NGUITools.SetActive(buttons[1], false);

			CheckGoButton();
		}
	}

	void FixedUpdate()
	{
		tickTime += Time.fixedDeltaTime;

		// Only the step that lands exactly on zero closes the window. If leftTime is already
		// negative, it keeps counting down.
		if (tickTime > 1)
		{
			tickTime -= 1;
			--leftTime;

			leftTimeLabel.text = TimeConverter.timeToString(leftTime);

			if (leftTime == 0)
			{
				CloseWindow();
			}
		}
	}

	/// <summary>
	/// Hitting "DropArea" while below the limit puts the hero on the first free stand, unless its
	/// sid is already picked. At the limit, the hero is set on stand 0 and its sid is appended. Any
	/// other standName is matched against each stand's standName or GameObject name, and the sid is
	/// appended without a duplicate or limit check.
	/// </summary>
	public void PickPersonage(InstanceHero instanceHero, string standName)
	{
		if (standName == "DropArea")
		{
			if (personages.Count < personageLimit)
			{
				if (personages.Contains(instanceHero.sid))
				{
					// nothing
				}
				else
				{
					foreach (InstanceHeroStand stand in heroStands)
					{
						if (stand.isFree)
						{
							stand.SetHero(instanceHero);
							break;
						}
					}
					
					personages.Add(instanceHero.sid);

					foreach (GameObject go in outsItems)
					{
						go.GetComponent<InstanceItem>().RefreshChance(personages);
					}
					
					CheckGoButton();
				}
			}
			else
			{
				heroStands[0].SetHero(instanceHero);
				personages.Add(instanceHero.sid);

				foreach (GameObject go in outsItems)
				{
					go.GetComponent<InstanceItem>().RefreshChance(personages);
				}
			}

			CheckGoButton();
		}
		else
		{
			foreach (InstanceHeroStand stand in heroStands)
			{
				if (stand.standName == standName || stand.name == standName)
				{
					stand.SetHero(instanceHero);
					break;
				}
			}

			personages.Add(instanceHero.sid);
			foreach (GameObject go in outsItems)
			{
				go.GetComponent<InstanceItem>().RefreshChance(personages);
			}

			CheckGoButton();
		}
	}

	/// <summary>
	/// Removes one occurrence of the sid, then recomputes the button state and output chances.
	/// </summary>
	public void RemovePersonage(int personageSid)
	{
		personages.Remove(personageSid);

		CheckGoButton();

		foreach (GameObject go in outsItems)
		{
			go.GetComponent<InstanceItem>().RefreshChance(personages);
		}
	}

	/// <summary>
	/// The count is rechecked here even when the button is active. Starting sets endTime to now +
	/// time, for example 1000 + 3600 = 4600. Go receives a copy of personages, and each required
	/// item's requireCount is taken from Stock. When the button is inactive, unpicked heroes and
	/// the visible buy button are punch-scaled instead.
	/// </summary>
	public override void Click()
	{
		SoundManager.Instance.PlaySingle("Click");
		if (goBttnActive)
		{
			if (personages.Count < personageLimit)
			{
				return;
			}
			else
			{
				int startTime = UnixTime.instance.GetNowTime();
				int endTime = startTime + time;

				RaycastThrow.Instance.pickedUnit.GetComponentInChildren<Instance>().Go(new InstanceRoomData(room, endTime, new List<int>(personages)));
				AchivementManager.instance.CheckAction("missionhouse", "enter", room, 1);
				foreach (GameObject go in requireItems)
				{
					Stock.instance.Take(go.GetComponent<InstanceItem>().sid, go.GetComponent<InstanceItem>().requireCount, null);
				}

				CloseWindow();
			}
		}
		else
		{
			if (personages.Count != personageLimit)
			{
				foreach (InstanceHero hero in Heroes)
				{
					if (!hero.isPicked)
					{
						iTween.PunchScale(hero.gameObject, iTween.Hash("y", 0.2f, "x", 0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
					}
				}
			}

			if (buyButtonLabel.transform.parent.gameObject.activeSelf)
			{
				iTween.PunchScale(buyButtonLabel.transform.parent.gameObject, iTween.Hash("y", 0.2f, "x", 0.2f, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
			}
		}
	}

	/// <summary>
	/// Initialization is called on the instanceItem prefab itself before cloning, so each clone
	/// starts from the state just set. CheckChance100 decides whether the clone goes to the
	/// guaranteed grid or the "maybe" grid.
	/// </summary>
	void InitializationForFull()
	{
		output100Grid.GetComponent<UIGrid>().Reposition();
		maybeGrid.GetComponent<UIGrid>().Reposition();

		ICollection<string> keys = outsJS.Keys;
		int p = 0;
		GameObject test;
		foreach (string sid in keys)
		{
			test = instanceItem;
			test.GetComponent<InstanceItem>().Initialization(int.Parse(sid), int.Parse(outsJS[p].ToString()), false);
			if(test.GetComponent<InstanceItem>().CheckChance100(personages))
			{
				test = NGUITools.AddChild(output100Grid, test);
			}
			else
			{
				test = NGUITools.AddChild(maybeGrid, test);
			}
			test.GetComponent<InstanceItem>().RefreshChance(personages);

			outputFullWindList.Add(test);
			p++;
		}
		// The opening Reposition calls run before any clones exist. This coroutine lays the grids
		// out again at the end of the frame, after the clones have been added.
		StartCoroutine(Reposition());
	}

	public void ClearFullInstGrids()
	{
		foreach (GameObject item in outputFullWindList)
		{
			Destroy(item);
		}
		outputFullWindList.Clear();
	}

	IEnumerator Reposition()
	{
		yield return new WaitForEndOfFrame();
		output100Grid.GetComponent<UIGrid>().Reposition();
		maybeGrid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// With too few gems, the purchase windows are opened. Otherwise a confirmation is requested,
	/// with ConfirmedBuy as the callback.
	/// </summary>
	public void Buy()
	{
		SoundManager.Instance.PlaySingle("Click");
		if (Stock.instance.GetMaterialCount(Sid.Gem) < materialsBuyPrice)
		{
			WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
		}
		else
		{
			WindowManager.instance.helper.OpenConfirmWindow(Sid.Gem, materialsBuyPrice, ConfirmedBuy);
		}
	}

	/// <summary>
	/// Takes the gems with "stock"/"buy" statistics, buys every required item, clears notEnough,
	/// hides both buttons and re-evaluates the go button.
	/// </summary>
	public void ConfirmedBuy()
	{
		StatData statData = new StatData()
		{
			StatType = StatisticType.Action,
			Controller = "stock",
			Action = "buy"
		};
		Stock.instance.Take(Sid.Gem, materialsBuyPrice, statData);

		foreach (GameObject go in requireItems)
		{
			go.GetComponent<InstanceItem>().Buy();
		}

		notEnough = false;
		NGUITools.SetActive(buttons[0], false);
		NGUITools.SetActive(buttons[1], false);

		CheckGoButton();
	}

	/// <summary>
	/// The go button stays active either way. It is grey without particles unless notEnough is
	/// false and the count exactly equals personageLimit, in which case it turns yellow with
	/// particles.
	/// </summary>
	public void CheckGoButton()
	{
		if (notEnough || personages.Count != personageLimit)
		{
			NGUITools.SetActive(goButton, true);
			NGUITools.SetActive(startButtonParticles, false);
			goButtonSprite.spriteName = "GreyBttnSliced";
			goButton.GetComponent<UIButton>().normalSprite = "GreyBttnSliced";
			goBttnActive = false;
			goButtonLabel.bitmapFont = greyFont;
		}
		else
		{
			NGUITools.SetActive(goButton, true);
			NGUITools.SetActive(startButtonParticles, true);
			goButtonSprite.spriteName = "YellowBttnSliced";
			goButton.GetComponent<UIButton>().normalSprite = "YellowBttnSliced";
			goBttnActive = true;
			goButtonLabel.bitmapFont = normFont;
		}
	}

	/// <summary>
	/// On resume, the countdown is resynced from the unit, because FixedUpdate does not advance
	/// while the application is paused.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			RefreshTime();
		}
	}

	public override void RefreshTime()
	{
		// The cast truncates, so 12.9 seconds becomes 12.
		leftTime = (int)RaycastThrow.Instance.pickedUnit.GetComponent<Instance>().leftTime;
		if (leftTime <= 0)
		{
			// The window is closed directly when the mission has already ended.
			CloseWindow();
			App.instance.EnableDisableCamera(false);
		}
		else
		{
			leftTimeLabel.text = TimeConverter.timeToString(leftTime);
		}
	}

	/// <summary>
	/// Uses the same gem check as Buy, with _speedPrice as the cost.
	/// </summary>
	public void Speed()
	{
		if (Stock.instance.GetMaterialCount(Sid.Gem) < _speedPrice)
		{
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Sid.Gem, WindowPriority.Count);
		}
		else
		{
			WindowManager.instance.helper.OpenConfirmWindow(Sid.Gem, _speedPrice, ConfirmedSpeed);
		}
	}

	/// <summary>
	/// Statistics use the unit's type as the controller. The window closes before the unit finishes
	/// its work and its instance button is shown.
	/// </summary>
	public void ConfirmedSpeed()
	{
		StatData statData = new StatData()
		{
			StatType = StatisticType.Action,
			Controller = RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().type,
			Action = "speedUp"
		};
		Stock.instance.Take(Sid.Gem, _speedPrice, statData);
		CloseWindow();
		RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().FinishWork();
		InstanceManager.instance.ShowInstanceButton(RaycastThrow.Instance.pickedUnit.GetComponent<Unit>().sid);
	}
	
	/// <summary>
	/// contentParams must hold an int "room" and a bool "canClick", because the unboxing casts
	/// require those exact types. The base window receives null.
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams)
	{
		base.OpenWindow(id, null);
		Initialization((int)contentParams["room"], (bool)contentParams["canClick"]);
	}
	
	/// <summary>
	/// Destroys the full-view clones and the objects in objectsToClear, then empties the item lists
	/// so the next Initialization does not add to stale entries.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow(CascadeClose);
		ClearFullInstGrids();
		ClearObjects();

		outsItems.Clear();
		requireItems.Clear();
	}
}
