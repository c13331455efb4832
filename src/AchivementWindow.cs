/*
 * Lists the achievements held by AchivementManager as child items of the inherited grid, one
 * AchivementItem per key, with a counter of stages reached over the total. Start builds the items
 * once and sets isFilled. Each later OpenWindow plays the tween, refreshes the existing items and
 * the counter from the manager, and then asks the manager to check for completed achievements. The
 * grid sorts items whose reward is collected ahead of the others.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AchivementWindow : Window 
{
	public GameObject achivementItem;

	[Space]
	public TMPro.TextMeshProUGUI titleLabel;
	public TMPro.TextMeshProUGUI descriptionLabel;
	public TMPro.TextMeshProUGUI achivedLabel;

	[Space]
	public TMPro.TextMeshProUGUI countLabel;

	Dictionary<int, AchivementItem> achivementsItems;

	bool isFilled;

	public TweenPositionUI tween;

	void Awake()
	{
		titleLabel.text = Lang.localeDictionary["flash:1396961879671"];
		descriptionLabel.text = Lang.localeDictionary["flash:1393518655260"];
		achivedLabel.text = Lang.localeDictionary["flash:1393579829632"];
	}

	void Start()
	{
		isFilled = false;
		achivementsItems = new Dictionary<int, AchivementItem>();
		Initialization();

		UIGrid grid = this.grid.GetComponent<UIGrid>();

		if (grid != null)
		{
			grid.sorting = UIGrid.Sorting.Custom;
			grid.onCustomSort = achiveSort;
		}
	}

	/// <summary>
	/// Comparer for the grid. It returns -1 when only the first item has isGetReward set, 1 when
	/// only the second does, and 0 when both match or either transform lacks an AchivementItem.
	/// </summary>
	int achiveSort(Transform item1, Transform item2)
	{
		int ret = 0;

		AchivementItem ach1 = item1.GetComponent<AchivementItem>();
		AchivementItem ach2 = item2.GetComponent<AchivementItem>();

		if (ach1 != null && ach2 != null)
		{
			if (ach1.isGetReward == ach2.isGetReward)
				ret = 0;
			else if (ach1.isGetReward)
				ret = -1;
			else if (ach2.isGetReward)
				ret = 1;
		}

		return ret;
	}


	protected override void Initialization()
	{
		int achCounter = 0;

		var achivements = AchivementManager.instance.achivements;

		//Create achivements items
		foreach (var achivement in achivements)
		{
			// Keys whose achData entry is null get no item and add no stages, but they still count
			// in the total below.
			if (DataUtility.achData.achs[achivement.Key] == null)
			{
				continue;
			}

			GameObject item = NGUITools.AddChild(grid, achivementItem);
			var ac = item.GetComponent<AchivementItem>();
			
			ac.Initialization(achivement.Key, achivement.Value);
			achivementsItems.Add(achivement.Key, item.GetComponent<AchivementItem>());

			achCounter += achivement.Value.stage;
		}

		isFilled = true;

		// Example: three achievements at stages 1, 2 and 0 give "3/9", because the total is three
		// times the manager's achievement count.
		countLabel.text = achCounter.ToString() + "/" + (achivements.Count * 3).ToString();
	}

	//Update window content
	public void UpdateAchivements()
	{
		int achCounter = 0;

		var achivements = AchivementManager.instance.achivements;

		//update achivements items
		foreach (var achivement in achivements)
		{
			if (DataUtility.achData.achs[achivement.Key] == null)
			{
				continue;
			}

			// Expects every key that passes the filter to already have an item from
			// Initialization. A key added to the manager later has no entry in the dictionary.
			achivementsItems[achivement.Key].Initialization(achivement.Key, achivement.Value);
			achCounter += achivement.Value.stage;
		}

		countLabel.text = achCounter.ToString() + "/" + (achivements.Count * 3).ToString();
	}

	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		SoundManager.Instance.PlaySingle("Click");
		base.OpenWindow(id);
		tween.ResetToBeginning();
		tween.PlayForward();

		StartCoroutine(SortGrid());

		// isFilled becomes true only after Start has built the items, so an open before Start
		// skips the refresh.
		if (isFilled)
		{
			UpdateAchivements();
		}

		//Check achivements
		AchivementManager.instance.CheckAchivementComplete();
	}

	IEnumerator SortGrid()
	{
		yield return new WaitForEndOfFrame();
	}

	public override void CloseWindow(bool CascadeClose = false)
	{
		base.CloseWindow (CascadeClose);
	}

	public void OpenTotemWindow()
	{
		WindowManager.instance.AddWindowToQueue<TotemWindow> (WindowPriority.Normal);
	}
}
