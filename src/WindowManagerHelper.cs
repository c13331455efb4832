/*
 * Builds argument Hashtables and queues game windows through WindowManager.instance for purchases,
 * missing resources, confirmations, speed-ups, hold messages, the bank, zone unlocking and sale
 * actions. Most methods fill string keys such as title, message, sid or view, mostly from
 * Lang.localeDictionary, and pass the table with a priority to AddWindowToQueue.
 * OpenSimpleAndPurchaseWindows picks a priority and hands off to OpenSimpleWindow. OpenZoneWindow
 * chooses between two private window builders, and OpenActionWindow routes a sale to one of
 * several windows through ClosePromoAndOpenWindow or the promo window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using CustomLogger;

public class WindowManagerHelper
{
    /// <summary>
    /// Sends a sid down one purchase path: the bank for coins and gems, the shop for energy, a
    /// purchase window when packs yield the sid, or the shop when the shop sells it.
    /// </summary>
    public void OpenPurchaseWindow(int sid, WindowPriority priority = WindowPriority.Normal, Hashtable table = null)
    {
        // Skips the request while a purchase window is queued but not yet shown; an already open
        // purchase window does not block a new request.
        if (WindowManager.instance.IsWindowInQueue<PurchaseWindow>() == true && WindowManager.instance.IsWindowOpen<PurchaseWindow>() == false)
            return;
        // A caller-supplied table is used as is. Only a missing table gets a default view and
        // title, and all cases except the two worker cases and water also get a sourceSid entry.
        if (table == null)
        {
            table = new Hashtable();

            switch (sid)
            {
                case Sid.Worker:
                    Debug.LogError("purchase WORKER_CONST");
                    table.Add("view", "Worker");
                    table.Add("title", Lang.localeDictionary["flash:1382952379828"]);
                    break;
                case Sid.WorkerEnergy:
                    Debug.LogError("purchase WORKER_CONST");
                    table.Add("view", "cookie");
                    table.Add("title", Lang.localeDictionary["flash:1382952379828"]);
                    break;
                case Sid.Energy:
                    table.Add("view", "Energy");
                    table.Add("title", Lang.localeDictionary["storage:28:title"]);
                    table.Add("sourceSid", sid.ToString());
                    break;
                case Sid.GuestAction:
                    table.Add("view", "guestActionGold");
                    table.Add("title", Lang.localeDictionary["flash:1396252152417"]);
                    table.Add("sourceSid", Sid.GuestAction.ToString());
                    break;
                case Sid.Water:
                    table.Add("view", "water");
                    table.Add("title", Lang.localeDictionary["storage:34:title"]);
                    break;
                // Any other sid takes its preview and title from StorageManager.
                default:
                    table.Add("view", StorageManager.GetSid(sid).preview);
                    table.Add("title", StorageManager.GetSidTitle(sid));
                    table.Add("sourceSid", sid.ToString());
                    break;
            }
        }

        // This second switch runs for both default and caller-supplied tables and decides where
        // the request goes.
        switch (sid)
        {
            case Sid.Coin:
            case Sid.Gem:
                {
                    // Hashtable.Add throws on a duplicate key, so a caller table for coins or gems
                    // must not already hold a currency entry.
                    table.Add("currency", sid);
                    WindowManager.instance.AddWindowToQueue<BankWindow>(priority, table);
                }
                break;
            case Sid.Energy:
                // Energy goes straight to the shop with the list of packs that yield it; the
                // prepared table is not used on this path.
                List<int> energy_packs = DataUtility.energy.GetPacksWithThisSid(Sid.Energy);
                SearchUnitFarm.GoToShop(energy_packs);
                break;
            default:
                {
                    List<int> energy_pack = DataUtility.energy.GetPacksWithThisSid(sid);

                    // A purchase window is queued only when at least one pack yields this sid.
                    // Otherwise the shop is tried, and a sid that is neither packed nor sold only
                    // logs an error.
                    if (energy_pack.Count > 0)
                    {
                        WindowManager.instance.AddWindowToQueue<PurchaseWindow>(priority, table);
                    }
                    else
                    {
                        ShopListData shopList = ScriptableObjectManager.Instance.GetData<ShopListData>();
                        bool isShopSelled = shopList.IsSelled(sid);
                        if (isShopSelled)
                        {
                            SearchUnitFarm.GoToShop(sid);
                        }
                        else Debug.LogError("This sid havenot pack or shop" + sid);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Queues an information window about a missing resource or about another situation chosen by
    /// windowType. A null table first gets the default title. The sid then picks the message for
    /// energy, coins, gems, guest actions and water, and windowType is read only for other sids.
    /// For a sid known to storage with the Default type, the method queues NeedResWindow instead
    /// and returns without a SimpleWindow.
    /// </summary>
    public void OpenSimpleWindow(int sid = 0, WindowPriority priority = WindowPriority.Normal, Hashtable table = null, SimpleWindowType windowType = SimpleWindowType.Default)
    {
        CustomLogger.DebugLogger.Log(this, "OpenSimpleWindow", CustomLogger.LogColor.green);

      
        // Nothing is queued while a NeedResWindow is waiting, whatever the sid or type.
        if (WindowManager.instance.IsWindowInQueue<NeedResWindow>() == true)
            return;

        if (table == null)
        {
            table = new Hashtable();
            table.Add("title", Lang.localeDictionary["flash:1504167459209"]);
            // For example, OpenSimpleWindow(Sid.Coin, windowType: SimpleWindowType.Shop) still
            // gets the coin message, because the special sids are matched before windowType is
            // looked at.
            switch (sid)
            {
                case Sid.Energy:
                    table.Add("need", Sid.Energy.ToString());
                    table.Add("message", Lang.localeDictionary["storage:7:description"]);
                    break;
                case Sid.Coin:
                    table.Add("need", Sid.Coin.ToString());
                    table.Add("message", Lang.localeDictionary["flash:1382952379746"]);
                    break;
                case Sid.Gem:
                    table.Add("need", Sid.Gem.ToString());
                    table.Add("message", Lang.localeDictionary["flash:1382952379749"]);
                    break;
                case Sid.GuestAction:
                    table.Add("need", Sid.GuestAction.ToString());
                    table.Add("message", Lang.localeDictionary["flash:1382952379907"]);
                    break;
                // Water gets only a message, with no need entry.
                case Sid.Water:
                    table.Add("message", Lang.localeDictionary["flash:1477932332732"]);
                    break;
                default:
                    if (windowType == SimpleWindowType.Default)
                    {
                        // The sid title is formatted into the localized message and the window
                        // becomes NeedResWindow; the early return keeps the SimpleWindow queue
                        // call below from also running.
                        if (StorageManager.GetSid(sid) != null)
                        {
                            table.Add("message",
                                Locale.__e(Lang.localeDictionary["flash:1425555522565"], new string[] {StorageManager.GetSidTitle(sid)}));
                            table.Add("sid",sid.ToString());
                            WindowManager.instance.AddWindowToQueue<NeedResWindow>(priority, table);
                            return;
                        }
                        else
                            table.Add("message", "На складе нет такого материала!");
                    }
                    else
                    {
                        // Types that clear the table replace the default title. Territory and
                        // Stock keep the default title and add only a message, and an unlisted
                        // type leaves a window with the title alone.
                        switch (windowType)
                        {
                            case SimpleWindowType.BirdsHelp:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1404809873565"]);
                                table.Add("message", Lang.localeDictionary["quests:353:missions:1:description"]);
                                break;
                            case SimpleWindowType.Territory:
                                table.Add("message", Lang.localeDictionary["flash:1382952379745"]);
                                break;
                            case SimpleWindowType.LevelCraft:
                            case SimpleWindowType.LevelPlant:
                                table.Clear();
                                table.Add("title", "Слишком маленький уровень");
                                // LevelCraft and LevelPlant differ only in the trailing comma of
                                // the message, and both show the sid as a sprite when storage
                                // knows it.
                                if (windowType == SimpleWindowType.LevelCraft)
                                    table.Add("message", "Повысьте свой уровень,");
                                else
                                    table.Add("message", "Повысьте свой уровень");

                                if (StorageManager.GetSid(sid) != null) table.Add("incomeSprite", sid.ToString());
                                break;
                            case SimpleWindowType.Gift:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1478015738627"]);
                                table.Add("message", Lang.localeDictionary["flash:1478015746994"]);
                                break;
                            case SimpleWindowType.Stock:
                                table.Add("message", Lang.localeDictionary["flash:1478013075052"]);
                                break;
                            case SimpleWindowType.Shop:
                                table.Clear();
                                table.Add("title",Lang.localeDictionary["flash:1382952379765"]);
                                table.Add("message", Lang.localeDictionary["flash:1382952379970"]);
                                table.Add("incomeSprite", sid.ToString());
                                break;
                            case SimpleWindowType.MessageCallback:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1474469531767"]);
                                table.Add("message", Lang.localeDictionary["flash:1507304028737"]);
                                // A fixed sprite id is shown here and in the delay message,
                                // whatever the sid.
                                table.Add("incomeSprite", "1439");
                                break;
                            case SimpleWindowType.MessageDelay:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1474469531767"]);
                                table.Add("message", Lang.localeDictionary["flash:1507304215393"]);
                                table.Add("incomeSprite", "1439");
                                break;
                            case SimpleWindowType.WrongMail:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1474469531767"]);
                                table.Add("message", Lang.localeDictionary["flash:1507304365155"]);
                                break;
                            case SimpleWindowType.GiftSent:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1474469531767"]);
                                // This message is formatted from the key itself rather than from a
                                // localeDictionary lookup, with the sid title inserted.
                                table.Add("message", Locale.__e("flash:1508250044540", new[] { StorageManager.GetSidTitle(sid)}));
                                table.Add("incomeSprite", sid.ToString());
                                break;
                            case SimpleWindowType.NoInternet:
                                table.Clear();
                                table.Add("title", Lang.localeDictionary["flash:1474469531767"]);
                                table.Add("message", Lang.localeDictionary["flash:1507822800175"]);
                                break;
                            default:
                                break;
                        }
                    }
                    break;

            }
        }
        // Reached for the special sids, every windowType branch and any caller-supplied table,
        // which is queued unchanged.
        WindowManager.instance.AddWindowToQueue<SimpleWindow>(priority, table);
    }
    /// <summary>
    /// WindowPriority.Count acts as a marker meaning choose a priority: Normal when the queue is
    /// empty, OverOtherWindows for coins and gems, High otherwise. Any other value is used as
    /// given, and the window is always opened with a null table and the Default type.
    /// </summary>
    public void OpenSimpleAndPurchaseWindows(int sid = 0, WindowPriority simplePriority = WindowPriority.Count)
    {
        if (simplePriority == WindowPriority.Count)
        {
            if (WindowManager.instance.IsQueueEmpty() == true)
            {
                simplePriority = WindowPriority.Normal;
            }
            else if (sid == Sid.Coin || sid == Sid.Gem)
            {
                simplePriority = WindowPriority.OverOtherWindows;
            }
            else
            {
                simplePriority = WindowPriority.High;
            }
        }

        OpenSimpleWindow(sid, simplePriority, null, SimpleWindowType.Default);
    }
    /// <summary>
    /// Queues a confirmation above other windows, storing sid and count as strings and the delegate
    /// as given, even when it is null.
    /// </summary>
    public void OpenConfirmWindow(int sid = Sid.Gem, int count = 1,
        ConfirmWindow.ConfirmWindowDelegate confirmDelegate = null)
    {
        Hashtable data = new Hashtable();
        data.Add("sid", sid.ToString());
        data.Add("count", count.ToString());
        data.Add("delegate", confirmDelegate);
        WindowManager.instance.AddWindowToQueue<ConfirmWindow>(WindowPriority.OverOtherWindows, data);
    }
    /// <summary>
    /// Queues the speed-up window at normal priority; unlike the confirm window, both times are
    /// stored as ints.
    /// </summary>
    public void OpenSpeedWindow(int startTime, int finishTime)
    {
        Hashtable data = new Hashtable();
        data.Add("startTime", startTime);
        data.Add("finishTime", finishTime);
        WindowManager.instance.AddWindowToQueue<SpeedWindow>(WindowPriority.Normal, data);
    }
    /// <summary>
    /// Works the same as OpenSpeedWindow but queues the extended speed-up window.
    /// </summary>
    public void OpenSpeedWindowExtended(int startTime, int finishTime)
    {
        Hashtable data = new Hashtable();
        data.Add("startTime", startTime);
        data.Add("finishTime", finishTime);
        WindowManager.instance.AddWindowToQueue<SpeedWindowExtended>(WindowPriority.Normal, data);
    }
    /// <summary>
    /// Queues a hold window with one OK button, then attaches del to the onClose event of the
    /// instance that GetWindow returns, so the handler is added after the window is queued.
    /// </summary>
    public void CreateHoldWindow(string title, string message, HoldWindow.closeDelegate del,string sid="")
    {
        ButtonHoldWindow[] buttons = new ButtonHoldWindow[1];
        buttons[0] = new ButtonHoldWindow(Locale.__e("flash:1382952380242", null), SimpleArgs.button.OK);
        Hashtable data = new Hashtable();
        data.Add("title", title);
        data.Add("message", message);
        data.Add("buttons", buttons);
        // sid defaults to an empty string and is stored under spriteId.
        data.Add("spriteId", sid);
        WindowManager.instance.AddWindowToQueue<HoldWindow>(WindowPriority.Normal, data);
        HoldWindow hold = WindowManager.instance.GetWindow<HoldWindow>();
        hold.onClose += del;
    }
    public void OpenBankWindowFull(string currency)
    {
        Hashtable data = new Hashtable();
        // Stores currency as a string, whereas OpenPurchaseWindow puts the int sid under the same
        // key.
        data.Add("currency", currency);
        WindowManager.instance.AddWindowToQueue<BankWindow>(WindowPriority.Normal, data);
    }

    /// <summary>
    /// Asks the player to open the required zones first. The confirm action is stored in a static
    /// field, which the next assignment replaces. It finds the first required sid absent from
    /// zonesData, calls OnHelp for it with its island, then stops.
    /// </summary>
    private void OpenWindowNotEnough(int zonesid, List<int> requiredZoneSids)
    {
        Hashtable args = new Hashtable
        {
            {"title",Lang.localeDictionary["flash:1382952380333"]},
            {"message", Lang.localeDictionary["flash:1382952380332"]},
        };
        SimpleWindow.ConfirmAction = () =>
        {
            foreach (int neededid in requiredZoneSids)
            {
                // zonesData is keyed by zone id as a string, and every required sid is checked
                // this way, whatever its type.
                if (WorldManager.instance.zonesData.ContainsKey(neededid.ToString()) == false)
                {
                    WorldManager.instance.currentIsland.OnHelp(neededid.ToString(),
                        StorageManager.storagelist.GetIslandforZone(neededid));
                    break;
                }
            }
        };

        WindowManager.instance.AddWindowToQueue<SimpleWindow>(WindowPriority.Normal, args);
    }

    /// <summary>
    /// Queues the window that opens a zone, passing its sid as a string.
    /// </summary>
    private void OpenWindowOpenZones(int zonesid)
    {
        Hashtable data = new Hashtable {
            {"zoneSid", zonesid.ToString()}
        };
        WindowManager.instance.AddWindowToQueue<OpenZoneWindow>(WindowPriority.Normal, data);
    }

    /// <summary>
    /// A zone can be opened once any one of its required sids that is a zone is already in
    /// zonesData. For example, required sids 12 and 15, where 15 is an opened zone, lead to
    /// OpenWindowOpenZones. If no sid qualifies, or the list is empty, the not-enough window is
    /// shown.
    /// </summary>
    public void OpenZoneWindow(int clickedZoneSid)
    {
        StorageList.ZoneData zone = StorageManager.storagelist.GetZone(clickedZoneSid);
        // An unknown zone sid does nothing.
        if (zone == null)
            return;

        for (int i = 0; i < zone.requiredsid.Count; i++)
        {
            if (StorageManager.GetSidType(zone.requiredsid[i]).Equals("zones"))
            {
                if (WorldManager.instance.zonesData.ContainsKey(zone.requiredsid[i].ToString()))
                {
                    OpenWindowOpenZones(clickedZoneSid);
                    return;
                }
            }
        }
        OpenWindowNotEnough(clickedZoneSid, zone.requiredsid);
    }

    /// <summary>
    /// Closes an open promo window with CloseWindow(false), then queues the given window type at
    /// high priority with the table.
    /// </summary>
    private static void ClosePromoAndOpenWindow<WindowType>(Hashtable table) where WindowType : Window
    {
        if (WindowManager.instance.IsWindowOpen<PromoWindow>()) WindowManager.instance.GetWindow<PromoWindow>().CloseWindow(false);
        WindowManager.instance.AddWindowToQueue<WindowType>(WindowPriority.High, table);
    }

    /// <summary>
    /// Routes a sale action to a window in a fixed order: building sales, the mira action, premium
    /// actions, then the promo window. The window kind is read from GameData jsonData under the
    /// action's type and sid, and the queued routes pass the sale sid under saleId.
    /// </summary>
    public void OpenActionWindow(string actionId)
    {
        SalesItem action = SalesManager.Instance._actionsArchive[actionId];
        Hashtable table = new Hashtable { { "saleId", action.sid } };
        string windowType = GameData.instance.jsonData[action.type][action.sid]["type"].ToString();
        if (SalesManager.Instance.sidsForBuildingActions.Contains(action.sid))
        {
            ClosePromoAndOpenWindow<BuildingSaleWindow>(table);
        }
        else if (SalesManager.Instance.miraAction == action.sid)
        {
            ClosePromoAndOpenWindow<MiraWindow>(table);
        }
        else if (SalesManager.Instance.StringToActionType(windowType) == ActionType.Premium)
        {
            ClosePromoAndOpenWindow<PremiumSaleWindow>(table);
        }
        else
        {
            PromoWindow promoWindow = WindowManager.instance.GetWindow<PromoWindow>();
            // If GetWindow yields no promo window, the action is dropped.
            if (!promoWindow) return;
            // An open promo window is updated in place rather than reopened, and only when
            // canOpenScale is set; then each non-null temporary sale object is reset to unit
            // scale.
            if (WindowManager.instance.IsWindowOpen<PromoWindow>())
            {
                if (!promoWindow.canOpenScale)
                    return;
                promoWindow.UpdateWindow(action.sid,SalesManager.Instance.StringToActionType(windowType));
                foreach (GameObject obj in promoWindow.tempSales.Where(obj => obj != null))
                {
                    obj.transform.localScale = new Vector3(1, 1, 1);
                }
            }
            else
            {
                // A closed promo window is queued with the action type string added.
                table.Add("actionType", windowType);
                WindowManager.instance.AddWindowToQueue<PromoWindow>(WindowPriority.Normal, table);
            }
        }
    }
}
