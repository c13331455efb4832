/*
 * Static title search over a list of item ids that GetBase fills, either from filtered stock keys
 * or from every shop id across the current world's chapters. SearchResult lowercases the text. A
 * single character matches titles that start with it, longer text matches titles that contain it,
 * and empty text returns an empty list. GetBase must run first, because _searhList starts null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility = DataUtility;

public static class Search
{
	private static List<int> _searhList;

	public static void GetBase(SearhType _type)
	{
		// The list is reset first, so an unknown type leaves it empty after logging.
		_searhList = new List<int>();

		switch(_type)
		{
			default:
				Debug.Log("[Search]ERROR: Incorect type!");
				break;

			case SearhType.Stock:
				_searhList = Stock.instance.helper.FilterStock().Keys.ToList();
				break;

			case SearhType.Shop:
				ShopListData.ShopWorldData shopworlData = Utility.shopListData.GetWorld();
				for(int i = 0;i<shopworlData.shopchapt.Length;i++)
				{
					_searhList.AddRange(shopworlData.shopchapt[i].Shopsid);
				}
				break;
		}

	}

	public static List<int> SearchResult(string searchText)
	{
		searchText = searchText.ToLower ();

		List<int> search_results = new List<int> ();
		
		if (searchText.Length == 1) 
		{
			search_results = GetSidsWithFirstChar (searchText);
		} else if ( searchText != string.Empty ) {
			search_results = GetSidsWithMatch (searchText);
		} 

		return search_results;
	}


	private static List <int> GetSidsWithFirstChar( string searchLetters ) {

		// Titles are lowercased to match the lowercased search text.
		return _searhList.Where (item => StorageManager.GetSidTitle (item).ToLower ()[0] == searchLetters[0]).ToList();
	}

	private static List <int> GetSidsWithMatch( string searchLetters ) {

		return _searhList.Where (item => StorageManager.GetSidTitle (item).ToLower ().Contains(searchLetters)).ToList();
	}
}
