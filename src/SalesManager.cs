using System;
using System.Collections.Generic;
using LitJson;
using SaveManagerNamespace;
using UserSaveExtensions;

/// <summary>
/// The offers (SalesData): which actions are on now, when each ends, what was bought, and the
/// money bonus on coin and gem packs. Each archive maps sid + "_" + section (a set: its sid) to the offer and is
/// read from the user's save on first use. Offers are worked out only once the sales data is
/// ready (SalesDataReady, set when the sales bundle arrives).
/// </summary>
public class SalesManager
{
    public const string ACTIONS = "actions";
    public const string BIGSALE = "bigsale";
    public const string BULKS = "bulks";
    public const string SALES = "sales";

    public static bool SalesDataReady;

    static SalesManager _instance;
    public static SalesManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SalesManager();
                _instance.LoadArchives();
            }
            return _instance;
        }
    }

    public Dictionary<string, SalesItem> _actionsArchive = new Dictionary<string, SalesItem>();
    public Dictionary<string, SalesItem> _salesArchive = new Dictionary<string, SalesItem>();
    public Dictionary<string, SalesItem> _bigsaleArchive = new Dictionary<string, SalesItem>();
    public Dictionary<string, SalesItem> _bulksArchive = new Dictionary<string, SalesItem>();

    // Actions of type Structure open the building sale window.
    public List<string> sidsForBuildingActions = new List<string>();
    // The action Mira sells in her own window; none when empty.
    public string miraAction = string.Empty;

    void LoadArchives()
    {
        SceneGameData scene = SceneGameData.instance;
        JsonData save = scene != null ? scene.userJsonFile : null;
        if (save == null)
            return;
        Load(save, UserSaveType.Actions, _actionsArchive);
        Load(save, UserSaveType.Sales, _salesArchive);
        Load(save, UserSaveType.Bigsale, _bigsaleArchive);
        Load(save, UserSaveType.Bulks, _bulksArchive);
    }

    static void Load(JsonData save, UserSaveType type, Dictionary<string, SalesItem> archive)
    {
        string name = type.GetSaveName();
        if (!save.Keys.Contains(name) || save[name] == null || !save[name].IsObject)
            return;
        foreach (string key in save[name].Keys)
            archive[key] = JsonMapper.ToObject<SalesItem>(save[name][key].ToJson());
    }

    public static string Key(string sid, string type)
    {
        return sid + "_" + type;
    }

    /// <summary>
    /// Puts the actions on now in the top panel's sales list. An action is on when it is enabled
    /// for this network, the player's level and quest reach it, it is not bought (unless it may be
    /// bought again) and its time since first offered is under its duration in hours (0: no end).
    /// </summary>
    public void UpdateOffers()
    {
        if (!SalesDataReady)
            return;
        SalesData data = DataUtility.saledata;
        if (data == null)
            return;

        int now = UnixTime.instance.GetNowTime();
        Dictionary<string, SalesItem> active = new Dictionary<string, SalesItem>();
        sidsForBuildingActions.Clear();
        foreach (SalesData.saledata act in data.actions)
        {
            string sid = act.sid.ToString();
            if ((ActionType)act.type == ActionType.Structure)
                sidsForBuildingActions.Add(sid);
            if (!IsOpen(act))
                continue;

            // A big sale and the sets (bulks, sales) are kept in their own archives, a set under its
            // plain sid as the sets window reads it, and open their own windows; the game data's
            // type "mira" marks the action Mira sells.
            string type = Section((ActionType)act.type);
            Dictionary<string, SalesItem> archive = Archive(type);
            if (type == ACTIONS && GameData.instance.jsonData[ACTIONS][sid]["type"].ToString() == "mira")
                miraAction = sid;
            string key = Key(sid, type);
            string archiveKey = type == BULKS || type == SALES ? sid : key;
            SalesItem item;
            if (!archive.TryGetValue(archiveKey, out item))
            {
                item = new SalesItem { sid = sid, type = type, startTime = now };
                archive.Add(archiveKey, item);
            }
            if (item.buyed && !act.more)
                continue;
            if (act.duration > 0 && now >= item.startTime + act.duration * 3600)
                continue;
            active.Add(key, item);
        }

        TopPanelUI.instance.salesPresenter.UpdateSalesScroll(active);
    }

    static string Section(ActionType type)
    {
        switch (type)
        {
            case ActionType.Bigsale: return BIGSALE;
            case ActionType.Bulks: return BULKS;
            case ActionType.Sales: return SALES;
            default: return ACTIONS;
        }
    }

    Dictionary<string, SalesItem> Archive(string section)
    {
        return section == BIGSALE ? _bigsaleArchive : section == BULKS ? _bulksArchive : section == SALES ? _salesArchive : _actionsArchive;
    }

    bool IsOpen(SalesData.saledata act)
    {
        if (!act.enabled || act.social == null || !act.social.Contains(GameData.SOCIAL))
            return false;
        if (User.instance.userLevel < act.level)
            return false;
        if (act.quest > 0)
        {
            QuestItemData quest;
            if (!QuestManager.instance.questDataDictionary.TryGetValue(act.quest.ToString(), out quest) || quest.finish == 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// When the action (or big sale) of this sid ends: its first offer plus its duration in hours.
    /// An action not offered yet is counted from now.
    /// </summary>
    public int GetEndTimeForAction(int sid)
    {
        int now = UnixTime.instance.GetNowTime();
        SalesItem item;
        if (!_bigsaleArchive.TryGetValue(Key(sid.ToString(), BIGSALE), out item)
            && !_actionsArchive.TryGetValue(Key(sid.ToString(), ACTIONS), out item)
            && !_bulksArchive.TryGetValue(sid.ToString(), out item) && !_salesArchive.TryGetValue(sid.ToString(), out item))
            item = new SalesItem { startTime = now };
        SalesData.saledata act = DataUtility.saledata.GetActions(sid);
        int duration = act != null ? act.duration : 0;
        return item.startTime + duration * 3600;
    }

    /// <summary>
    /// Bought actions leave the offers unless they may be bought again.
    /// </summary>
    public void BuyAction(string saleId)
    {
        Buy(_actionsArchive, saleId, ACTIONS);
        UpdateOffers();
    }

    public void BuyBigsale(string saleId)
    {
        Buy(_bigsaleArchive, saleId, BIGSALE);
        UpdateOffers();
    }

    void Buy(Dictionary<string, SalesItem> archive, string saleId, string type)
    {
        string key = Key(saleId, type);
        SalesItem item;
        if (!archive.TryGetValue(key, out item))
        {
            item = new SalesItem { sid = saleId, type = type, startTime = UnixTime.instance.GetNowTime() };
            archive.Add(key, item);
        }
        item.buyed = true;
    }

    // The money bonus pays out on one coin or gem purchase, then ends.
    public void BuyCoins()
    {
        EndMoneyBonus();
    }

    public void BuyGems()
    {
        EndMoneyBonus();
    }

    void EndMoneyBonus()
    {
        if (!IsMoneyEnabled())
            return;
        PrefsManager.SetObj(PrefsTypes.TimeWhenBonusLevelTake, 0);
        TopPanelUI.instance.salesPresenter.CheckBonuseLevels();
    }

    /// <summary>
    /// The money bonus (extra coins and gems on packs) is on for its duration in hours after a
    /// bonus level was reached, and between its dates.
    /// </summary>
    public bool IsMoneyEnabled()
    {
        SalesData data = DataUtility.saledata;
        SalesData.moneydata money = data != null ? data.GetMoney(GameData.SOCIAL) : null;
        if (money == null || !money.enabled)
            return false;
        return UnixTime.instance.GetNowTime() < GetEndTimeOfMoney();
    }

    public int GetEndTimeOfMoney()
    {
        SalesData.moneydata money = DataUtility.saledata.GetMoney(GameData.SOCIAL);
        if (money == null)
            return 0;
        int now = UnixTime.instance.GetNowTime();
        int taken = (int)PrefsManager.GetObj(PrefsTypes.TimeWhenBonusLevelTake);
        int end = taken > 0 ? taken + money.duration * 3600 : 0;
        if (money.date_from <= now && now < money.date_to)
            end = Math.Max(end, money.date_to);
        return end;
    }

    /// <summary>
    /// The data's window type ("premium", "Promo"...) as an ActionType, case aside; Promo when it
    /// names none.
    /// </summary>
    public ActionType StringToActionType(string type)
    {
        ActionType result;
        if (Enum.TryParse(type, true, out result) && Enum.IsDefined(typeof(ActionType), result))
            return result;
        return ActionType.Promo;
    }
}
