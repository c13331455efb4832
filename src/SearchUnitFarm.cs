/*
 * Helps the player get a material by trying the search stages stored for it until one succeeds. A
 * stage can look for a suitable unit on the map, in the current zones or all of them. It can also
 * open the free-gift window, show a localized message, open the shop or search a collection. Map
 * searches take the units with the stage's sids and keep those whose UseForHelp accepts the
 * material. They mark the one closest to the hero as picked and call its OnHelp. Quest help builds
 * its own map stage and falls back to the shop. Some quest events start moving the found unit
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Класс совершающий поиск юнита (комбайна/фермы) на поле
/// </summary>
public class SearchUnitFarm : MonoBehaviour {
    /// <summary>
    /// Marker stored in a stage's additional field to widen a map search to all zones.
    /// </summary>
    private static readonly string allmapkey = "allmap";

    /// <summary>
    /// Returns whether the stage handled the request. An unknown find type is logged and counts as
    /// failure, which lets the caller try the next stage.
    /// </summary>
    static bool HelpStage(SearchStage helpStage, int matsid)
    {
        CustomLogger.DebugLogger.Log(null, "helpStage sid " + helpStage.findtype + " sid " + ListTostring(helpStage.findsid), CustomLogger.LogColor.H8FF9099);
        switch (helpStage.findtype)
        {
            case SearchStage.FindType.Map:
                return FindOnMap(helpStage, matsid, null);
            case SearchStage.FindType.AllMaps:
                // Sets the marker that FindOnMap reads to turn off the zone-limited search.
                helpStage.additional = allmapkey;
                return FindOnMap(helpStage, matsid);
            case SearchStage.FindType.FreeGift:
                OpenFreeGiftWindow(matsid);
                return true;
            case SearchStage.FindType.Locales:
                return OpenSimpleWindowWithLocales(helpStage.additional);
            case SearchStage.FindType.Shop:
                return GoToShop(helpStage.findsid);
            case SearchStage.FindType.Collection:
                // Only the first sid of the stage is used.
                return HelpInCollection(helpStage.findsid[0]);
        }
        Debug.LogError("Find not created for " + helpStage.findtype);
        return false;
    }

    public static bool HelpInCollection(int sid)
    {
        WindowManager.instance.ClearQueue();
        return CollectionManager.instance.SearchBySid(sid);
    }

    public static void OpenFreeGiftWindow(int matsid)
    {
        WindowManager.instance.ClearQueue();
        Hashtable param = new Hashtable();
        param.Add("helpsid", matsid.ToString());
        WindowManager.instance.AddWindowToQueue<FriendsPresenter>(WindowPriority.Normal, param);
    }

    static bool OpenSimpleWindowWithLocales(string locale)
    {
        Hashtable param = new Hashtable();
        // An unknown locale key queues nothing and reports failure.
        if (Lang.localeDictionary.ContainsKey(locale)) {
            param.Add("message", Lang.localeDictionary[locale]);
            WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.OverOtherWindows, param);
            return true;
        }
        return false;
    }

    static bool FindOnMap(SearchStage helpStage, int matsid, HelpParam questhelpparam = null)
    {
        // The search stays within zones unless the stage carries the all-map marker or the quest
        // parameter asks for all zones.
        bool zonesearch = true;
        if (helpStage != null && helpStage.additional != null && helpStage.additional.Equals(allmapkey))
            zonesearch = false;
        if (questhelpparam != null && questhelpparam.FindInAllZones)
            zonesearch = false;

        List<Unit> allsid = UnitsManager.instance.FindAllBySid(helpStage.findsid, zonesearch);
        List<Unit> optimalUnits = new List<Unit>();

        HelpParam helpparam = new HelpParam();
        helpparam.find = helpStage.findtype;
        helpparam.controller = helpStage.additional;
        helpparam.eventStr = "0";
        // For quest stages, units are checked against the caller's quest parameters instead of the
        // ones built above.
        if (helpStage != null && helpStage.additional != null && helpStage.additional.Equals("quest"))
            helpparam = questhelpparam;

        for (int i = 0; i < allsid.Count; i++) {
            if (allsid[i].UseForHelp(matsid, helpparam))
                optimalUnits.Add(allsid[i]);
        }
        // Only units that accept the material compete, and the one closest to the hero wins; a
        // null result ends in failure.
        Unit closestUnit = ClosestUnit.GetClosestUnitToHero(optimalUnits);
        if (closestUnit != null) {
            RaycastThrow.Instance.pickedUnit = closestUnit.gameObject;
            if (questhelpparam != null) {
                // A quest event may handle the unit itself; otherwise the unit's regular OnHelp
                // runs with the material sid as text.
                if (QuestSpecialHelp(questhelpparam, closestUnit))
                    return true;
            }
            closestUnit.OnHelp(matsid.ToString());
            return true;
        }
        return false;
    }

    public static void GoToShop(int sid)
    {
        List<int> tmp = new List<int>();
        tmp.Add(sid);
        GoToShop(tmp);
    }

    /// <summary>
    /// Joins the items with no separator, so [1, 23] and [12, 3] both give "123".
    /// </summary>
    public static string ListTostring<T>(List<T> intlist)
    {
        string tmp = string.Empty;
        for (int i = 0; i < intlist.Count; i++) {
            tmp += intlist[i].ToString();
        }
        return tmp;
    }

    /// <summary>
    /// Keeps the first occurrence of each value in its original order, so [5, 3, 5, 1] becomes [5,
    /// 3, 1].
    /// </summary>
    static List<int> ClearDoubleInList(List<int> _list)
    {
        List<int> tmp = new List<int>();
        foreach (int item in _list)
        {
            if (!tmp.Contains(item))
                tmp.Add(item);
        }
        return tmp;
    }

    public static bool GoToShop(List<int> sids)
    {
        // The shop opens only when at least one sid is on sale, and the window gets that filtered
        // list.
        List<int> helpShopItems = DataUtility.shopListData.IsSelled(sids);
        if (helpShopItems.Count <= 0) {
            Debug.Log("Not selling " + sids[0]);
            return false;
        }

        // opening window
        Hashtable param = new Hashtable();
        param.Add("helpsid", helpShopItems);
        WindowManager.instance.AddWindowToQueue<UIShopWindow>(WindowPriority.Normal, param);
        return true;
    }

    public static bool SearchBySid(int searchsid)
    {
        if (DataUtility.materials.SearchHasSid(searchsid)) { //если вообще известно откуда добывать ресурс
            var matData = DataUtility.materials.SearchBySid(searchsid);
            // A material with no known source, or one whose stages all fail, returns false.
            for (int i = 0; i < matData.stages.Length; i++) {
                if (HelpStage(matData.stages[i], searchsid))
                    return true;
            }
        }

        return false;
    }

    public static bool SearchUnitOnMap(HelpParam helpparam)
    {
        SearchStage stage = new SearchStage();
        stage.findtype = SearchStage.FindType.Map;
        stage.findsid = helpparam.mission.GetOnMapSid();
        stage.additional = "quest";

        // The shop fallback offers both the mission targets and the on-map sids, without
        // duplicates.
        var allbuysid = helpparam.mission.GetTargetSid().ToList();
        allbuysid.AddRange(helpparam.mission.GetOnMapSid());
        allbuysid = ClearDoubleInList(allbuysid);
        // The first target sid stands as the material for UseForHelp and OnHelp.
        if (!FindOnMap(stage, helpparam.mission.GetTargetSid()[0], helpparam)) {
           return GoToShop(allbuysid);                        
        }
        return true;
    }

    public static bool QuestSpecialHelp(HelpParam helpparam, Unit unit)
    {
        // "move" on a building and "put" on a decor both center the camera on the unit and run the
        // Replace pick-and-place sequence. "put" also selects the stock button.
        if (helpparam.eventStr == "move" && helpparam.controller == "building")
        {
            MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(unit.gameObject, true);
            unit.GetComponent<Replace>().enabled = true;
            unit.GetComponent<Replace>().OnUnitPickFunction(false);
            unit.GetComponent<Replace>().PickUnit();
            unit.GetComponent<Replace>().PlacetoIsland();
            return true;
        }
        if (helpparam.eventStr == "put" && helpparam.controller == "decor")
        {
            MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(unit.gameObject, true);
            unit.GetComponent<Replace>().enabled = true;
            unit.GetComponent<Replace>().OnUnitPickFunction(false);
            unit.GetComponent<Replace>().PickUnit();
            unit.GetComponent<Replace>().PlacetoIsland();
            ConfirmReplacePanelUI.Instance.SelectButtonStock();
            return true;
        }
        return false;
    }
}
