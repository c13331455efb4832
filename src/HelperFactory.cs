/*
 * Translates a controller and action name pair into help settings. The pair is joined into one
 * "controller:action" string and matched against a fixed table, and the match fills an
 * OnHelpParameterNew with an ActionType and a WindowOpenType. Each pair in the table names an
 * action type with no window, names a window with no action, or sets both to Null. Any pair
 * missing from the table yields null instead of an object, so callers must check the result. No
 * state is kept between calls, and each call builds a fresh object.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelperFactory
{

	private static Dictionary<string,int> ordersList;
	
	/// <summary>
	/// Matching is exact and case-sensitive on the joined key, so ("Field", "harvest") misses every
	/// case and returns null. A null argument joins as an empty string: (null, "buy") becomes
	/// ":buy", which also falls to the default.
	/// </summary>
	public static OnHelpParameterNew GetHelpParameter(string controller, string action) {
		
		// Created before the switch so each case only has to fill in its two fields; the default
		// branch discards it.
		OnHelpParameterNew helpParameterHelper = new OnHelpParameterNew();
		
		// Example: ("field", "harvest") joins to "field:harvest", which selects Collect with no
		// window.
		switch (controller+":"+action) {
		// Collecting, crafting, boosting and upgrading requests carry an ActionType and set the
		// window to Null.
		case "field:harvest":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "field:plant":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Craft;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "field:boost":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Boost;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "box:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Default;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		// Requests answered by a window, like this one, set ActionType to Null and pick the window
		// to open instead.
		case "gift:light":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Toucans;
			break;
		// Every buy request in the table opens the shop window.
		case "decor:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		case "decor:move":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Default;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		// user:visit and user:state map to the same help window.
		case "user:visit":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.LumiosHelp;
			break;
		case "user:guestkick":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.GuestKickHelp;
			break;
		case "user:state":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.LumiosHelp;
			break;
		case "user:load":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.BackPack;
			break;
		// field:boost and building:boost share the Boost action.
		case "building:boost":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Boost;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "building:upgrade":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Upgrade;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "building:crafting":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Craft;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "building:stock":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "building:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "building:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		// A finished building is treated the same as an upgrade.
		case "building:finished":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Upgrade;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "wigwam:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		case "wigwam:hire":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Default;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		// This pair and the two resource pairs below are known keys whose action and window are
		// both Null. They still return an object, unlike an unknown key.
		case "techno:auto":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "resource:kick":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "resource:remove":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "mining:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "stock:sell":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Stock;
			break;
		case "stock:exchange":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Collection;
			break;
		case "tribute:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		case "tribute:upgrade":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Upgrade;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "tribute:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "animal:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "animal:feed":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Craft;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "animal:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		case "tree:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		case "tree:water":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Craft;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "tree:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "floors:buy":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.ShopWindow;
			break;
		case "floors:kick":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Default;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		// Barter exchange opens the trade shop, while stock:exchange above opens the collection
		// window.
		case "barter:exchange":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Tradeshop;
			break;
		case "firework:boom":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Default;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "zoner:upgrade":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Default;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "world:zone":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Null;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Map;
			break;
		case "port:upgrade":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Upgrade;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		// golden:stock and golden:storage both map to Collect, the same as building:stock and
		// building:storage.
		case "golden:stock":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		case "golden:storage":
			helpParameterHelper.ActionType = SearchUnit.ActionEnum.Collect;
			helpParameterHelper.WindowOpenType = SearchUnit.WindowsHelperEnum.Null;
			break;
		// Unknown pairs replace the prepared object with null.
		default:
			helpParameterHelper = null;
			break;
		}
		
		return helpParameterHelper;
	}
}
