/*
 * Lists the player's stored items in a scroll view, grouped in rows of _itemsInGroup. UpdateStock
 * filters and orders the stock sids, UpdateItemGroups packs them into StockGroupData rows with
 * titles, counts and sprites, and the scroll view is sized to the row count. Searh replaces the
 * rows with search results. CloseWindow plays the slide-out tweens and delays the real close until
 * they have nearly finished.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StockWindow : Window
{	
	[SerializeField] private TextMeshProUGUI _title;
	[SerializeField] private TextMeshProUGUI _SearchFieldtitle;
	[SerializeField] private TextMeshProUGUI _discription;
	
	[SerializeField] private ScrollView _scroll;
	[SerializeField] public static int _itemsInGroup = 3; // Количество объетов в одной группе

	private List<int> itemsList;
	private List<StockGroupData> _itemGroups;

	[SerializeField] private TweenPositionUI _tweenPositionRight;
	[SerializeField] private TweenPositionUI _tweenPositionLeft;

	private bool IsInitialize = false;
	
	[SerializeField] private int[] _ignoredSid;

	[SerializeField] private TMP_InputField inputField;

   
	public int StockItemsCount
	{
		get
		{
			// Counts the filtered stock before this window's own exclusions, so it can be larger
			// than the number of items shown.
			return Stock.instance.helper.FilterStock().Count;
		}
	}

	public List<StockGroupData> ItemGroups
	{
		get { return _itemGroups; }
		set { _itemGroups = value; }
	}

	private int _itemHelp = -1;
	/// <summary>
	/// Returns the sid parsed from helpsid in OpenWindow, or -1 when none was given.
	/// </summary>
	public int ItemHelp
	{
		get { return _itemHelp; }
		set { _itemHelp = -1; }
	}
	
	/// <summary>
	/// Drops sid 717, ignored sids, sid 0 and sids without storage data or a type, and leaves out
	/// techno and bridge items. Non-material items come first and materials follow them; a given
	/// firstsid is then moved to the front.
	/// </summary>
	private void UpdateItemSidsList(int firstsid = -1)
	{
		List<int> materialList = new List<int>();
		List<int> otherList = new List<int>();
		
		foreach (var item in Stock.instance.helper.FilterStock())
		{
			if (item.Key != 717
			    && !isIgnore(item.Key)
			    && StorageManager.GetSid(item.Key) != null
			    && item.Key != 0
			    && StorageManager.GetSidType(item.Key) != null
			)
			{
				if (StorageManager.GetSidType(item.Key).Equals("material"))
				{
					materialList.Add(item.Key);
				}
				else if(! (StorageManager.GetSidType(item.Key).Equals("techno") ||
                          StorageManager.GetSidType(item.Key).Equals("bridge")))
				{
					otherList.Add(item.Key);
				}
			}
		}

		otherList.AddRange(materialList);
		itemsList = otherList;
		
		if (firstsid!=-1)
		{
			ItemToFirstPosition(firstsid);
		}
	}

	/// <summary>
	/// Linear search of the _ignoredSid array set in the inspector.
	/// </summary>
	private bool isIgnore(int sid)
	{
		for (int i = 0; i < _ignoredSid.Length; i++)
		{
			if (sid == _ignoredSid[i])
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Makes ceil(count / _itemsInGroup) groups and fills each in order, adding the partial last
	/// group before returning: 7 sids with 3 per group give rows of 3, 3 and 1. An empty list gives
	/// no groups.
	/// </summary>
	public void UpdateItemGroups(List<int> _sids)
	{
		int groupCount = Mathf.CeilToInt( (float)_sids.Count / _itemsInGroup);
		_itemGroups = new List<StockGroupData>();

		int itemSidListIndex = 0;
		for (int i = 0; i < groupCount; i++)
		{
			StockGroupData stockGroupData = new StockGroupData();
			for (int j = 0; j < _itemsInGroup; j++)
			{
				int _sid = _sids[itemSidListIndex];
				stockGroupData._itemSids.Add(_sid);
				stockGroupData._itemNames.Add(StorageManager.GetSidTitle(_sid));
				stockGroupData._itemCounts.Add(Stock.instance.GetMaterialCount(_sid));

				
				stockGroupData._itemSprites.Add(SpriteManager.instance.GetSprite(_sid));
				itemSidListIndex++;
				if (itemSidListIndex >= _sids.Count)
				{
					_itemGroups.Add(stockGroupData);
					return;
				}
			}
			
			_itemGroups.Add(stockGroupData);
		}
	}

	public void UpdateStock(int firstSid = -1)
	{
		UpdateItemSidsList(firstSid);
		UpdateItemGroups(itemsList);
		_scroll.Inits(_itemGroups.Count);
	}

	public void UpdateScroll()
	{
		_scroll.Inits(_itemGroups.Count);
	}

	/// <summary>
	/// Removes the sid and inserts it at index 0; a sid that was not in the list is still inserted.
	/// </summary>
	public void ItemToFirstPosition(int item)
	{
		itemsList.Remove(item);
		itemsList.Insert(0, item);
	}
	
	public override void OpenWindow(int id = 0, Hashtable contentParams = null)
	{
		_title.text = Locale.__e("flash:1382952379767");
		_SearchFieldtitle.text = Locale.__e("flash:1407231372860");
		_discription.text = Locale.__e("flash:1507822570906");
		_itemHelp = -1;
		

		base.OpenWindow(id);
		
		if (contentParams != null)
		{
			if (contentParams.Contains("helpsid"))
			{
				// helpsid must be a string; anything that does not parse falls back to -1, so no
				// item is moved to the front.
				if (!int.TryParse(contentParams["helpsid"] as string, out _itemHelp))
				{
					_itemHelp = -1;
				}
			}
		}
		
		UpdateStock(_itemHelp);
        _tweenPositionRight.PlayForward();
        _tweenPositionLeft.PlayForward();
        Search.GetBase(SearhType.Stock);
	}
	
	/// <summary>
	/// Does not call the base close right away: the slide-out tweens play in reverse and CloseFinal
	/// closes after them.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{
		TipWindowUI.OnDestroyTip(null);

        _tweenPositionRight.PlayReverse();
        _tweenPositionLeft.PlayReverse();
		
		StartCoroutine(CloseFinal());
		inputField.text = string.Empty;
	}
	
	private IEnumerator CloseFinal()
	{
        // Waits each frame until the right tween's x is within 5 units of its start position.
        while (_tweenPositionRight.value.x + 5 < _tweenPositionRight.from.x)
        {
	        yield return null;
        }
		
		base.CloseWindow();
	}


	public void Searh()
	{
		// A non-empty result replaces the rows, and an empty one restores the full stock list.
		List<int> searchResult = Search.SearchResult(inputField.text);
		inputField.text = string.Empty;
		if (searchResult.Count > 0)
		{
			UpdateItemGroups(searchResult);
			_scroll.Inits(_itemGroups.Count);
		}
		else
		{
			UpdateStock(-1);
		}
	}

	public void ClearBadSymbol()
	{
		// Strips every occurrence of UITools.BadSymbol from the input.
		inputField.text = inputField.text.Replace(UITools.BadSymbol.ToString(), string.Empty);
	}
}
