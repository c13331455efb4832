/*
 * Decides where to send the player when they ask for help on a quest mission, then drives the
 * matching window, camera pick or unit action. HelpSwitcher wraps the mission in a HelpParam and
 * tries handlers in a fixed order. The first handler that accepts the find type and event acts and
 * ends the chain. Unit-based paths gather units by sid from the units manager, filter them by
 * state checks and take the one closest to the hero. When nothing suitable is on the map, they
 * fall back to the shop. One shared instance is created by the static constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CustomLogger;

namespace SearchUnit
{
    public class SearchUnitModule
    {
        private static readonly SearchUnitModule instance;

        /// <summary>
        /// TerritoryHelp looks up the scene object with exactly this name.
        /// </summary>
        public const string PORT_NAME = "Cromlech";
        private const ShopItemType PORT_SHOP_ITEM_TYPE = ShopItemType.Decor;
        public const int PORT_SID = 285;


        /// <summary>
        /// The static constructor runs once, before Instance is first read, so every caller shares
        /// the same module.
        /// </summary>
        static SearchUnitModule()
        {
            instance = new SearchUnitModule();
        }

        private SearchUnitModule()
        {
        }

        public static SearchUnitModule Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// These are the conditions CheckUnit can test. NULL and any value it does not list always
        /// fail.
        /// </summary>
        public enum findUnitEnum
        {
            NULL,
            FREE,
            COLLECTED,
            BUSY,
            BLOCKED,
            UNFINISHED,
            UNIT_LVL_NOT_ZERO,
            UNIT_LVL_ZERO,
        }

        /// <summary>
        /// ChooseUnitBySids calls this with the sid of the unit a pass found.
        /// </summary>
        public delegate void argDelegate(string sid = "");

        /// <summary>
        /// Describes one search pass for ChooseUnitBySids. A unit must satisfy argEnum and then
        /// every entry of addArg, and del fires when a unit matches.
        /// </summary>
        public class findUnitArg
        {
            public findUnitEnum argEnum;
            public findUnitEnum[] addArg;
            public argDelegate del;

            public override string ToString()
            {
                string res = "argEnum:" + argEnum.ToString();
                if (del != null)
                {
                    res += " del:" + del.ToString();
                }
                else
                {
                    res += " del:null";
                }
                return res;
            }
        }

        /// <summary>
        /// Returned by ChooseUnitBySids. The closest-unit fallback also fills unit, so a non-null
        /// unit alone does not show that any condition matched; delegateCalled does.
        /// </summary>
        public class UnitSearchResult
        {
            public Unit unit;
            public bool delegateCalled;

            public UnitSearchResult()
            {
                unit = null;
                delegateCalled = false;
            }
        }

        /// <summary>
        /// Units still initializing fail every condition, including UNFINISHED and BLOCKED.
        /// </summary>
        private bool CheckForErrors(Unit unit)
        {
            if (unit.unitState == Unit.UnitState.Initializing)
                return false;
            return true;
        }

        /// <summary>
        /// COLLECTED and BUSY require the Replace not to be blocked, while BLOCKED requires it to
        /// be blocked. UNIT_LVL_NOT_ZERO compares against openProductLevel rather than zero, so
        /// with openProductLevel 2 a level-1 unit fails.
        /// </summary>
        private bool CheckUnit(Unit unit, Replace rep, findUnitEnum sid, string targetSid = "")
        {
            if (!CheckForErrors(unit)) return false;
            switch (sid)
            {
                case findUnitEnum.FREE:
                    return CheckForFree(unit);
                case findUnitEnum.COLLECTED:
                    return unit.unitState == Unit.UnitState.NeedCollect && !rep.isBlocked;
                case findUnitEnum.BUSY:
                    return unit.unitState == Unit.UnitState.Product && !rep.isBlocked;
                case findUnitEnum.BLOCKED:
                    return rep.isBlocked;
                case findUnitEnum.UNIT_LVL_NOT_ZERO:
                    return (unit.unitLevel >= unit.openProductLevel);
                case findUnitEnum.UNIT_LVL_ZERO:
                    return unit.unitLevel == 0;
                case findUnitEnum.UNFINISHED:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Free means the unit is empty and not blocked. The blocked flag is read through
        /// unit.replace.
        /// </summary>
        static bool CheckForFree(Unit unit)
        {
            var res = unit.unitState == Unit.UnitState.Empty && !unit.replace.isBlocked; 
            return res;
        }

        /// <summary>
        /// Returns the first unit of the sid, in units-manager order, that passes arg and then
        /// every addArg entry in turn. A null or empty addArg means arg alone decides. Units
        /// without a Replace component are skipped. Returns null when the manager returns null or
        /// nothing matches.
        /// </summary>
        private Unit UniversalFindUnit(int sid, findUnitEnum arg, findUnitEnum[] addArg, string targetSid = "")
        {
            List<Unit> allUnits = UnitsManager.instance.FindAllBySid(sid);
            if (allUnits != null)
            {
                for (int i = 0; i < allUnits.Count; i++)
                {
                    Unit unit = allUnits[i];
                    Replace unitReplace = unit.GetComponent<Replace>();
                    if (unit != null && unitReplace != null)
                    {
                        bool found = true;

                        found = CheckUnit(unit, unitReplace, arg, targetSid);
                        if (addArg != null && addArg.Length > 0)
                        {
                            if (found)
                            {
                                // Stops at the first failing extra condition, so found reflects
                                // the whole chain.
                                for (int j = 0; j < addArg.Length; j++)
                                {
                                    found = CheckUnit(unit, unitReplace, addArg[j], targetSid);
                                    if (!found) break;
                                }
                                if (found)
                                {
                                    return unit;
                                }
                            }
                        }
                        else
                        {
                            if (found)
                            {
                                return unit;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sids are tried in list order and the first hit wins. A matching unit of an earlier sid
        /// is therefore preferred over a closer unit of a later sid.
        /// </summary>
        private Unit StartCycle(List<int> sids, findUnitEnum arg, findUnitEnum[] addArg, string targetSid = "")
        {
            foreach (var sid in sids)
            {
                Unit result = UniversalFindUnit(sid, arg, addArg, targetSid);

                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }


        /// <summary>
        /// Runs each pass over all sids in turn. The first pass that finds a unit calls that pass's
        /// delegate with the unit's sid and returns the unit. If no pass matches, it falls back to
        /// the closest unit of any listed sid, with no state check, passing true as the open-only
        /// flag. The result can still be null. With an empty args array, only the fallback runs.
        /// </summary>
        public UnitSearchResult ChooseUnitBySids(List<int> sids, findUnitArg[] args, string targetSid = "")
        {
            UnitSearchResult fetchedData = new UnitSearchResult();

            Unit unit = null;
            for (int i = 0; i < args.Length; i++)
            {
                unit = StartCycle(sids, args[i].argEnum, args[i].addArg, targetSid);
                if (unit != null && args[i].del != null)
                {
                    string sid = unit.sid;
                    args[i].del(sid);
                    fetchedData.delegateCalled = true;
                }
                if (unit != null)
                {
                    fetchedData.unit = unit;
                    return fetchedData;
                }
            }
            if (unit == null)
            {
                List<Unit> allUnits = UnitsManager.instance.FindAllBySid(sids, true);
                unit = ClosestUnit.GetClosestUnitToHero(allUnits);
                fetchedData.unit = unit;
            }

            return fetchedData;
        }

        /// <summary>
        /// Collects units of the given sids and returns the one closest to the hero. Zones beyond
        /// the open ones are searched only when the param sets FindInAllZones. When the mission has
        /// target sids, only units whose UseForHelp accepts the first target are kept. Otherwise
        /// the search result is used as it is.
        /// </summary>
        public Unit FindUnitFromHelp(List<int> sids, HelpParam Questshelpparam = null)
        {
            bool searchOnlyOpen = true;

            if (Questshelpparam != null && Questshelpparam.FindInAllZones)
            {
                searchOnlyOpen = false;
            }
            int targetSid = 0;
            // Only the first target sid filters candidates, and 0 means no filtering.
            if (Questshelpparam != null && Questshelpparam.mission.GetTargetSid().Count > 0)
            {
                targetSid = Questshelpparam.mission.GetTargetSid()[0];
            }
            List<Unit> allUnits = new List<Unit>();
            foreach (int sid in sids)
            {
                PaiLogger.AddLog("Find " + sid + " ");
                List<Unit> units = UnitsManager.instance.FindAllBySid(sids, searchOnlyOpen);
                if (targetSid != 0)
                {
                    for (int i = 0; i < units.Count; i++)
                    {
                        if (units[i].UseForHelp(targetSid, Questshelpparam))
                        {
                            allUnits.Add(units[i]);
                        }
                    }
                }
                else
                {
                    allUnits = units;
                }
            }
            Unit closestUnit = ClosestUnit.GetClosestUnitToHero(allUnits);
            return closestUnit;
        }

        public void OpenShopWindow(string sid)
        {
        }

        /// <summary>
        /// The events "load" and "unload" go to ship help with the matching direction. Any other
        /// event opens stock help.
        /// </summary>
        private void checkShipHelp(IMissionItem item, string eventStr)
        {
            if (eventStr == "load" || eventStr == "unload")
            {
                bool loadToShip = (eventStr == "load") ? true : false;
                HelpShip(item, loadToShip);
            }
            else
            {
                HelpStock(item);
            }
        }

        private void checkZoneEvent(IMissionItem item, string eventStr, string zeroTween, string controller)
        {
        }

        /// <summary>
        /// Event "1" opens double help for the first target in the mission JSON, whatever the find
        /// type. Because this handler runs first, it takes precedence over all others.
        /// </summary>
        private bool GetFromStock(HelpParam helpparam)
        {
            if (helpparam.eventStr.Equals("1"))
            {
                int sid = helpparam.mission.GetJsonData().target[0];
                Helper.ItemDoubleHelp(sid);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the energy window find type with event "facebook" or "rate" is handled here. Other
        /// events fall through to later handlers.
        /// </summary>
        private bool GetFromWindow(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.EnergyWindow)
            {
                if (helpparam.eventStr == "facebook")
                {
                    OpenFacebookChecked();
                    return true;
                }
                else if (helpparam.eventStr == "rate")
                {
                    OpenRateChecked();
                    return true;
                }
            }
            return false;
        }

        private bool GetFromCollection(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.Collection)
            {
                SearchUnitFarm.HelpInCollection(helpparam.mission.GetSid());
                return true;
            }
            return false;
        }

        /// <summary>
        /// The Stock find type goes through checkShipHelp, so a stock request with event load or
        /// unload reaches ship help instead of stock help.
        /// </summary>
        private bool GetFromShip(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.Stock)
            {
                checkShipHelp(helpparam.mission, helpparam.eventStr);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shop help is given only in the main world. Elsewhere the request falls through and may
        /// end up only logged.
        /// </summary>
        private bool GetFromShop(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.Shop && WorldManager.instance.IsMainWorld)
            {
                SearchUnitFarm.GoToShop(helpparam.mission.GetTargetSid());

                return true;
            }
            return false;
        }

        private bool GetFromFriend(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.Friend)
            {
                Hashtable tabledata = new Hashtable();
                tabledata.Add("helpfriend", 0.ToString());
                WindowManager.instance.AddWindowToQueue<FriendsPresenter>(WindowPriority.Normal, tabledata);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Free gift and wish list requests are handled only when the first target sid is a free
        /// material. Otherwise they fall through to later handlers.
        /// </summary>
        private bool GetFromFreeGifts(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.FreeGift || helpparam.find == SearchStage.FindType.WishList)
            {
                if (DataUtility.materials._freeMaterials.Contains(helpparam.mission.GetTargetSid()[0]))
                {
                    SearchUnitFarm.OpenFreeGiftWindow(helpparam.mission.GetTargetSid()[0]);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Territory requests with event "visit" open the friends window, and "state" heads toward
        /// the first target territory. Other events fall through.
        /// </summary>
        private bool FindTerritory(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.Territory)
            {
                switch (helpparam.eventStr)
                {
                    case "visit":
                        {
                            ZikimoHelp();
                            return true;
                        }
                    case "state":
                        {
                            TerritoryHelp(helpparam.mission.GetTargetSid()[0]);
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Map and AllMaps requests are always consumed here, whatever the event. "light" looks for
        /// a lantern, "zone" picks a zone, and any other event searches the map.
        /// </summary>
        private bool FindUnit(HelpParam helpparam)
        {
            if (helpparam.find == SearchStage.FindType.Map || helpparam.find == SearchStage.FindType.AllMaps)
            {
                switch (helpparam.eventStr)
                {
                    case "light":
                        {
                            LanternSpawner.instance.FindLanternHelp();
                            break;
                        }
                    case "zone":
                        {
                            ZoneHelp(helpparam.mission.GetTargetSid());
                            break;
                        }
                    default:
                        {
                            // This overwrites FindInAllZones on the shared param, which
                            // FindUnitFromHelp and UnitHelp later read. Only AllMaps widens the
                            // search beyond open zones.
                            helpparam.FindInAllZones = (helpparam.find == SearchStage.FindType.AllMaps);
                            SearchUnitFarm.SearchUnitOnMap(helpparam);
                            break;
                        }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handler order matters, because each handler returns true once it has acted and the first
        /// true ends dispatch. A request that no handler accepts is only logged.
        /// </summary>
        public void HelpSwitcher(MissionItem item)
        {
            HelpParam helpparam = new HelpParam();
            helpparam.controller = item.getController();
            helpparam.eventStr = item.getEvent();
            helpparam.find = (SearchStage.FindType)item.GetFind();
            helpparam.mission = item;
            DebugLogger.Log(this, "Quest=" + item.GetQuestId() + " м" + item.GetMissionId() + " param:" + helpparam.ToString(), LogColor.paleVioletRed);
            if (GetFromStock(helpparam)) return;
            if (GetFromWindow(helpparam)) return;
            if (GetFromCollection(helpparam)) return;
            if (GetFromShip(helpparam)) return;
            if (GetFromShop(helpparam)) return;
            if (GetFromFriend(helpparam)) return;
            if (GetFromFreeGifts(helpparam)) return;
            if (FindTerritory(helpparam)) return;
            if (FindUnit(helpparam)) return;
            DebugLogger.Log(this, "Указаный поиск невозможен квест=" + item.GetQuestId() + " м" + item.GetMissionId() + " param:" + helpparam.ToString(), LogColor.gray);
        }

        /// <summary>
        /// Without internet, the no-connection dialog opens above other windows in place of the
        /// login notice.
        /// </summary>
        private void OpenFacebookChecked()
        {
            if (NetworkManager.checkInternetQuick())
            {
                Hashtable tabledata = new Hashtable();
                tabledata.Add("needParticles", true);
                tabledata.Add("needCheckBox", false);
                WindowManager.instance.AddWindowToQueue<LoginNoticeWindow>(WindowPriority.Normal, tabledata);
            }
            else
            {
                WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
            }
        }

        private void OpenRateChecked()
        {
            if (NetworkManager.checkInternetQuick())
            {
                Hashtable tabledata = new Hashtable();
                WindowManager.instance.AddWindowToQueue<RateWindow>(WindowPriority.Normal, tabledata);
            }
            else
            {
                WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.NoInternet);
            }
        }



        private void ZikimoHelp()
        {
			Hashtable tabledata = new Hashtable();
			tabledata.Add("help",1);
            WindowManager.instance.AddWindowToQueue<FriendsPresenter>(WindowPriority.Normal, tabledata);
        }

        private static void HelpInCollections(int collectionSid)
        {
            WindowManager.instance.ClearQueue();
            Hashtable data = new Hashtable() {{"collection", collectionSid.ToString()}};
            WindowManager.instance.AddWindowToQueue<CollectionWindow>(WindowPriority.Normal, data);
        }

        private void HighLightTravel(string sid)
        {
            Hashtable tabledata = new Hashtable();
            tabledata.Add("highlight", sid);
            tabledata.Add("title", sid);
            WindowManager.instance.AddWindowToQueue<TravelWindow>(WindowPriority.Normal, tabledata);
        }

        private void OpenPortShop()
        {
            WindowManager.instance.AddWindowToQueue<UIShopWindow>(WindowPriority.Normal);
        }

        /// <summary>
        /// Does nothing when the target territory is the current world. If the port object exists,
        /// it becomes the picked unit. With a port level above zero, the travel window highlights
        /// the target. Otherwise the port is clicked when it is present, or the port shop opens
        /// when it is absent.
        /// </summary>
        private void TerritoryHelp(int sid)
        {
            if (sid.ToString() == WorldManager.instance.currentWorldName)
            {
                return;
            }
            GameObject port = GameObject.Find(PORT_NAME);
            if (port == null)
            {
                if (UserController.instance.portLevel > 0)
                {
                    HighLightTravel(sid.ToString());
                }
                else
                {
                    OpenPortShop();
                }
            }
            else
            {
                RaycastThrow.Instance.pickedUnit = port;
                if (UserController.instance.portLevel > 0)
                {
                    HighLightTravel(sid.ToString());
                }
                else
                {
                    port.GetComponent<Unit>().Clicked();
                }
            }
        }

        /// <summary>
        /// Scores each listed zone and helps with the lowest score, and on a tie the earlier zone
        /// wins. Zones already in the world's zone data are skipped, and unknown zones score 999.
        /// Each missing required material adds 15, except sids 1002 and 2, and any missing required
        /// zone adds 100 once. Example: a zone missing two materials scores 30 and beats a zone
        /// needing a closed zone, which scores 100. If no zone scores below 999, the first listed
        /// zone is used.
        /// </summary>
        private void ZoneHelp(List<int> zone_List)
        {
            int zone = zone_List[0];
            int minlen = 999;
            foreach (int z in zone_List)
            {
                int len = 0;
                bool needAnotherZone = false;
                StorageList.ZoneData zoneData = StorageManager.storagelist.GetZone(z);
                if (zoneData != null)
                {
                    if (WorldManager.instance.zonesData.ContainsKey(z.ToString())) continue;
                    for (int j = 0; j < zoneData.requiredsid.Count; j++)
                    {
                        if (StorageManager.GetSidType(zoneData.requiredsid[j]).Equals("zones"))
                        {
                            if (!WorldManager.instance.zonesData.ContainsKey(zoneData.requiredsid[j].ToString()))
                            {
                                needAnotherZone = true;
                            }
                        }
                        else
                        {
                            if (!Stock.instance.CheckMaterial(zoneData.requiredsid[j]))
                            {
                                if (zoneData.requiredsid[j] != 1002 && zoneData.requiredsid[j] != 2)
                                {
                                    len += 15;
                                }
                            }
                        }
                        
                    }
                    if (needAnotherZone)
                    {
                        len += 100;
                    }
                }
                else
                {
                    len = 999;
                }

                if (len < minlen)
                {
                    minlen = len;
                    zone = z;
                }
            }
            WorldManager.instance.currentIsland.OnHelp(zone.ToString(), StorageManager.storagelist.GetIslandforZone(zone));
        }

        /// <summary>
        /// Returns true only when the single closest unit of these sids is a Resource. That
        /// resource is brought to the top, picked and asked to show help. A closer non-resource
        /// unit makes this return false even if resources exist further away.
        /// </summary>
        private bool FindResourcesOnMap(List<int> sids, bool SearchOnlyOpen = true)
        {
            bool finded = false;
            Unit closestUnit = null;
            List<Unit> allUnits = UnitsManager.instance.FindAllBySid(sids, SearchOnlyOpen);

            closestUnit = ClosestUnit.GetClosestUnitToHero(allUnits);

            if (closestUnit != null && closestUnit is Resource)
            {
                Resource res = closestUnit.GetComponent<Resource>();
                if (res != null)
                {
                    res.UnderAll();
                }
                finded = true;
                RaycastThrow.Instance.pickedUnit = closestUnit.gameObject;
                closestUnit.OnHelp();
            }
            return finded;
        }

        /// <summary>
        /// Tries these in order: a resource in open zones, a collection material, a resource in any
        /// zone, and then the closest unit from FindUnitFromHelp. Last, it goes to the shop for map
        /// sids that are sold, or for target sids when none of the map sids are.
        /// </summary>
        public void UnitHelp(HelpParam helpparam)
        {
            foreach (int val in helpparam.mission.GetTargetSid())
            {
                PaiLogger.AddLog("GetTargetSid = " + val);
            }
            foreach (int val in helpparam.mission.GetOnMapSid())
            {
                PaiLogger.AddLog("GetOnMapSid = " + val);
            }
            bool finded = FindResourcesOnMap(helpparam.mission.GetOnMapSid());
            if (finded)
            {
                PaiLogger.AddLog("Resource was finded");
                return;
            }
            bool collectfind = FindCollectionMaterial();
            if (collectfind)
            {
                PaiLogger.AddLog("Find Collection");
                return;
            }

            bool finded2 = FindResourcesOnMap(helpparam.mission.GetOnMapSid(),false);
            if (finded2)
            {
                PaiLogger.AddLog("Resource was finded on closed ter");
                return;
            }
            var helpUnit = HelperFactory.GetHelpParameter(helpparam.controller, helpparam.eventStr);

            bool allZones = false;
            if (helpparam.eventStr == "harvest")
            {
                allZones = true;
            }
            Unit unit = null;
            unit = FindUnitFromHelp(helpparam.mission.GetOnMapSid(), helpparam);
            if (unit != null)
            {
                string qID = helpparam.mission != null ? helpparam.mission.GetQuestId().ToString() : string.Empty;
                DaylicsData.missiondata json = helpparam.mission != null ? helpparam.mission.GetJsonData() : null;
                // A blocked unit is ignored unless the request allows all zones, and in that case
                // no fallback runs.
                if (unit.replace.isBlocked && !helpparam.FindInAllZones)
                {
                    return;
                }
                RaycastThrow.Instance.pickedUnit = unit.gameObject;
                // The unit receives the first target sid as a string, so the target list must not
                // be empty here.
                unit.OnHelp(helpparam.mission.GetTargetSid()[0].ToString());
            }
            else
            {
                // Map sids are checked first, and target sids are tried only when none of the map
                // sids are sold.
                var shopData = ScriptableObjectManager.Instance.GetData<ShopListData>();
                var mapSellSids = shopData.IsSelled(helpparam.mission.GetOnMapSid());
                if (mapSellSids.Count == 0)
                {
                    mapSellSids = shopData.IsSelled(helpparam.mission.GetTargetSid());
                }
                if (mapSellSids.Count > 0)
                {
                    SearchUnitFarm.GoToShop(mapSellSids);
                }
                else
                {
                    Debug.LogError("Пустая цель в квесте " + helpparam.mission.GetQuestId());
                }
            }
        }

        private bool FindCollectionMaterial()
        {
            bool collectfind = false;
            return collectfind;
        }

        private static void HelpShip(IMissionItem missionItem, bool loadToShip)
        {
        }

        /// <summary>
        /// If the stock holds the first target material, this opens the stock window with that item
        /// first and stores how many more are needed. For example, need 10 and have 3 stores 7.
        /// Otherwise it shows a simple window for the sid and hooks the mission's handler to window
        /// close.
        /// </summary>
        private static void HelpStock(IMissionItem missionItem)
        {
            DaylicsData.missiondata json = missionItem.GetJsonData();
            int sid = int.Parse(json.target[0].ToString());
            if (Stock.instance.GetMaterialCount(sid) > 0)
            {
                WindowManager.instance.AddWindowToQueue<StockWindow>(WindowPriority.OverOtherWindows);
                StockWindow stockWindow = WindowManager.instance.GetWindow<StockWindow>();
                stockWindow.ItemToFirstPosition(sid);

                int have = missionItem.GetHave();
                int needtofinish = json.need;
                QuestManager.instance.needSellFromQuestCount = needtofinish - have;
            }
            else
            {
                WindowManager.instance.helper.OpenSimpleWindow(sid, WindowPriority.Normal);
                Window.OnCloseWindow += missionItem.CloseSimpleWindow;
            }
        }
    }
}
