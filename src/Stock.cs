/*
 * Keeps the player's resource counts, keyed by game id, in a lazily created singleton, with each
 * count held XOR-masked by a key from KeyGenerator. LoadStockData reads the "stock" object of
 * SceneGameData.userJsonFile, so SceneGameData.ParseSceneData must run first. Add and AddAll pass
 * a capacity check and then go through AddToStock, which also drives level-ups, quest and
 * achievement checks and StockAddEvent. Take and TakeAll pass a sufficiency check and then go
 * through RemoveFromStock, statistics and the gems-spent event. Both paths then raise
 * OnStockUpdate and OnStockUpdateAdvanced.
 */
using System;
using LitJson;
using UnityEngine;

using System.Collections.Generic;


public class Stock
{
    private static Stock _instance;
    
    #region...
    // Сиды-некоторых-фиксированных-элементов.
    public static int WORKER = 177;                                    //может быть заменено на TEMPED_WORKER в случае апа
    public static int TEMPED_WORKER = 178;
    public static int WORKER_ENERGY = 150;

    public static int OCTO = 8;
    public static int OCTOCOOK = 584;
    public static int OCTOHUNTER = 585;
    public static int OCTOMINER = 586;

    public static int SQUID = 783;
    public static int SQUIDJEWELER = 784;
    public static int SQUIDENGINEER = 785;
    public static int SQUIDLABORANT = 786;


    // Игровые валюты.
    public const int COINS = Sid.Coin;
    public const int GEMS = Sid.Gem;
    public const int ENERGY = Sid.Energy;
    public const int EXP = Sid.Exp;

    // Рабочие.
    public const int WORKER_CONST = Sid.Worker;
    public const int WORKER_ENERGY_CONST = Sid.WorkerEnergy;

    // Гостевые экшны.
    public const int GUEST_ACTIONS = Sid.GuestAction;

    // Вода.
    public const int WATER = Sid.Water;

    // Компост.
    public const int MANURE = Sid.Manure;

    public const int DAILYCOINS = Sid.SeaShard;

    // Ключ.
    public const int KEY = 1074;
    public const int GOLDENKEY = 1075;
    public const int JONNY = 717;

    #endregion

    // Класс-для-хранения-состояния-материалов
    private class StockDictionary
    {
        // Вэрибл-в-теории-обращается-сторедж-манэджер-для-этой-информации, игра-подложит-в-скрипт-при-сохранении-и-создании

        // Содержит-ВСЕ-ресурсы

        Dictionary<int, int> globalStock = new Dictionary<int, int>();
        Dictionary<int, int> localStock = new Dictionary<int, int>();
        /// <summary>
        /// Per-instance mask applied to every count in `globalStock`. A fresh StockDictionary gets
        /// a new key, so encrypted values can only be read back with the key that produced them.
        /// </summary>
        int XORKey = -1;
        public StockDictionary()
        {
            XORKey = KeyGenerator.GenerateXORKey();
        }

        public void SaveKey()
        {
            KeyGenerator.SaveKey(XORKey);
        }

        /// <summary>
        /// Stores `value ^ XORKey` and reads back `stored ^ XORKey`; e.g. if the key were 5,
        /// storing 12 keeps 9, and reading 9 gives 12 again.
        /// </summary>
        public int this[int key]
        {
            get
            {
                if (globalStock.ContainsKey(key))
                {
                    return globalStock[key] ^ XORKey;
                }
                else
                {
                    // Reading a missing id inserts an entry that decodes to 0. Any read, such as
                    // CheckGuestAction's, therefore leaves a zero entry that later shows up in
                    // GetStock.
                    globalStock.Add(key, 0 ^ XORKey);
                    return 0;
                }
            }
            set
            {
                if (globalStock.ContainsKey(key))
                {
                    globalStock[key] = value ^ XORKey;
                }
                else
                {
                    globalStock.Add(key, value ^ XORKey);
                }

            }
        }

        /// <summary>
        /// With `encryptedStock` true, this returns the live internal dictionary with masked
        /// values, so changes to it change the stock. Otherwise it returns a fresh decoded copy
        /// built by EncodeStock.
        /// </summary>
        public Dictionary<int, int> GetStock(bool encryptedStock = false)
        {
            Dictionary<int, int> encryptedDictionary = globalStock;
            if (encryptedStock)
            {
                return encryptedDictionary;
            }
            else
            {
                return EncodeStock(globalStock);
            }
        }

        /// <summary>
        /// The caller must pass a value already masked with this instance's key, since it is stored
        /// unchanged.
        /// </summary>
        public void AddToStockEncryptedData(int key, int value)
        {
            //Значение-записывается-как-есть, без-перешифровки
            if (globalStock.ContainsKey(key))
                globalStock[key] = value; 
            else
                globalStock.Add(key, value);
        }

        Dictionary<int, int> EncodeStock(Dictionary<int, int> stock)
        {
            Dictionary<int, int> globalStocktemp = new Dictionary<int, int>();

            foreach (var val in stock)
            {
                int key = val.Key;
                int value = val.Value ^ XORKey;
                globalStocktemp.Add(key, value);
            }
            return globalStocktemp;
        }

        public bool ContainsKey(int key)
        {
            // Only globalStock counts, in every world state, and currencies always count as
            // present even with no entry.
            return globalStock.ContainsKey(key) ||  Stock.IsCurrency(key);
        }

        public void Clear()
        {
            globalStock.Clear();
        }

        /// <summary>
        /// In TREASURE_WORLD this removes from `localStock`; in any other world state it removes
        /// from `globalStock`.
        /// </summary>
        public void Remove(int key)
        {
            Dictionary<int, int> currentStock;
            if (WorldManager.instance.worldState == WorldState.TREASURE_WORLD)
                currentStock = localStock;
            else
                currentStock = globalStock;
            currentStock.Remove(key);
        }
    }

    // Словарь-хранит-все
    // В теории-нужно-скрывать, а-то-хакеры-могут-лопатить
    private StockDictionary sidAndCount = new StockDictionary();
    public StockHelper helper = new StockHelper();
    // Счетчик-общей-цены
    public int stockValue;
    // Обнуляется-каждый-раз-при-обновлении-Стока
    // Не-идёт-речь-о-реальной-стоимости
    // Можно-обнулять-кроме-случаев-явного-редактирования
    public int backPackValue; // используется несколько раз за fixUpdate 
    public int backPackLimit;
    public int freeGuestAction = 0;

    // Пороговое-значение-энергии
    private int _energyLimit;
    public int energyLimit {
        get { return _energyLimit; }
    }

    public Dictionary<int, int> tempSidAndCount;

    /// <summary>
    /// Set to true, which makes both IsPlaced overloads return true before any capacity arithmetic.
    /// </summary>
    private bool unlimitStock = true;
    public int stockLimit = 99999;

    public delegate void stockDelegate();
    public static event stockDelegate OnStockUpdate;

	public delegate void stockDelegateAdvanced(int sid, int count);
	public static event stockDelegateAdvanced OnStockUpdateAdvanced;

    public event Action<StockAddEventArgs> StockAddEvent;

    public static event Stock.stockDelegate OnGuestAction;

    public static event Action<int> OnHardSpendWithCount;

    // Вернуть-инстанс-в-единичном-экземпляре.
    public static Stock instance {
        get {
			if (_instance == null)
            {
				_instance = new Stock();
            }
			return _instance;
		}
    }

    // Публичный-метод-загрузки-Стока
    public void LoadStockData(bool isfirststart)
    {
        LoadStock(isfirststart);
    }

    /// <summary>
    /// Get-сток-объектов-обычных-или-мусорных-(После-захвата-сокровищ)
    /// </summary>
    /// <returns> В-inspector-словарей</returns>
    public Dictionary<int, int> GetStock(bool encryptedStock = false)
    {
        // Forwards to the dictionary; see StockDictionary.GetStock for the difference between the
        // live and copied forms.
        return sidAndCount.GetStock(encryptedStock);
    }

    public Dictionary<int, int> GetStockByWorldState(WorldState state)
    {
        // Returns the same decoded copy as GetStock(false) for every state.
        return sidAndCount.GetStock(false);
    }

    /// <summary>
    /// A negative value is stored as 0 and logged. This setter raises no update events and does not
    /// touch `stockValue`.
    /// </summary>
    public void SetStockValue(int sid, int value)
    {
        if (value < 0)
        {
            value = 0;
            Debug.LogError("Strange value set to sid " + sid + " in STOCK");
        }
        sidAndCount[sid] = value;
    }

    // Возвращает-кол-во-действий-гостей-для-обработки-хода
    public bool CheckGuestAction()
    {
        // The stock count and the free counter are independent; either one being positive allows
        // an action.
        return (sidAndCount[GUEST_ACTIONS] > 0 || freeGuestAction > 0);
    }

    // Делает-гостевое-действие
    // Cписывает-из-стока-уменьшает-статистику
    public void MakeGuestAction()
    {
        // Free guest actions are spent first, and only when none remain is one taken from the
        // stock through Take, with guest-kick statistics. The quest check always passes "440",
        // which is the value of Sid.GuestActionFree.
        if (sidAndCount[GUEST_ACTIONS] > 0 || freeGuestAction > 0)
        {
            // Если-есть-бесплатные-гостевые-экшны
            if (freeGuestAction > 0)
                freeGuestAction--;
            else
            {
                Take(GUEST_ACTIONS, 1, new StatData { StatType = StatisticType.Action, Controller = "user", Action = "guestkick" });
            }
            if (OnGuestAction != null)
                OnGuestAction();
            QuestManager.instance.CheckAction("user", "guestkick", "440", 0.5f, 1);// гостевой экшн проголосовали
        }
    }

    // Добавить в запасы
    // Этот метод добавляет сид в материалы, если поместилось
    public bool Add(int sid, int count)
    {
        // Nothing is added and no events fire if the capacity check fails.
        if (!IsPlaced(sid, count)) return false;
        AddToStock(sid, count);
        if (OnStockUpdate != null)
            OnStockUpdate();
        if (OnStockUpdateAdvanced != null)
            OnStockUpdateAdvanced(sid, count);
        return true;
    }

    // Сложить все в сток
    public bool AddAll(Dictionary<int, int> addSidCount)
    {
        // Capacity is checked for the whole dictionary before anything is added, so either every
        // item goes in or none does. OnStockUpdateAdvanced fires once per item and OnStockUpdate
        // once at the end.
        if (!IsPlaced(addSidCount)) return false;
        foreach (var addSidCountPair in addSidCount)
        {
            AddToStock(addSidCountPair.Key, addSidCountPair.Value);
			if (OnStockUpdateAdvanced != null)
            	OnStockUpdateAdvanced(addSidCountPair.Key, addSidCountPair.Value);
		}
		if (OnStockUpdate != null)
            OnStockUpdate();
        return true;
    }

    /// <summary>
    /// Забрать материал из материалов
    /// </summary>
    /// <param name="sid"> сид материала</param>
    /// <param name="count"> количество</param>
    /// <param name="statData"> для статистики, в кого был потрачен</param>
    /// <returns> хватило ли нужного количества ресурса</returns>
    public bool Take(int sid, int count, StatData statData = null)
    {
        // Fails without side effects when the stock holds fewer than `count`. On success the
        // advanced event carries a negative count, e.g. taking 3 reports -3.
        if (!CheckMaterial(sid, count))
        {
            return false;
        }

        RemoveFromStock(sid, count);

        if (sid == GEMS)
            CallGemsSpendEvent(count);
        if (OnStockUpdate != null)
            OnStockUpdate();
		if (OnStockUpdateAdvanced != null)
            OnStockUpdateAdvanced(sid, -1*count);

        // Для статистики коины или кристаллы это валюта, значит в статистику войдут как бартер
        if (sid == COINS || sid == GEMS)
        {
            if (statData == null)
            {
                return true;
            }
        }

        AddToStatistic(sid, count, statData);
        return true;
    }

    /// <summary>
    /// All amounts are verified before any removal. Unlike Take, each item's advanced event fires
    /// before its RemoveFromStock call, and a null statData skips statistics for every id.
    /// </summary>
    public bool TakeAll(Dictionary<int, int> removeSidCount, StatData statData = null, bool needSlaves = false)
    {
        if (!CheckMaterial(removeSidCount, needSlaves))
            return false;
        foreach (var removeSidCountPair in removeSidCount)
        {
            var sid = removeSidCountPair.Key;
            var count = removeSidCountPair.Value;
			if (OnStockUpdateAdvanced != null)
            	OnStockUpdateAdvanced(sid, -1*count);
            RemoveFromStock(sid, count);
            if (sid == GEMS)
                CallGemsSpendEvent(count);
            if (statData == null)
            {
                continue;
            }
            AddToStatistic(sid, count, statData);
        }
        if (OnStockUpdate != null)
            OnStockUpdate();
        return true;
    }

    // Помещается-ли-добавляемое-количество-в-сток
    public bool IsPlaced(int sid, int addCount)
    {
        // A zero amount, or an id that Consider excludes, always fits. Otherwise the running
        // `stockValue` plus the amount must stay within `stockLimit`.
        if (unlimitStock || addCount == 0 || !Consider(sid))
            return true;
        return stockValue + addCount <= stockLimit;
    }

    // Помещается-ли-весь-список-в-сток
    public bool IsPlaced(Dictionary<int, int> addSidAndCount)
    {
        if (unlimitStock)
            return true;
        int addValue = 0;
        foreach (var addPair in addSidAndCount)
        {
            if (Consider(addPair.Key))
                addValue += addPair.Value;
        }
        return stockValue + addValue <= stockLimit;
    }

    /// <summary>
    /// Ids that StatisticsCollector.NeedInStatistics rejects are dropped before the statData null
    /// check, so they never reach the missing-data log.
    /// </summary>
    private static void AddToStatistic(int sid, int count, StatData statData)
    {
        if (!StatisticsCollector.NeedInStatistics(sid))// не учитываем волны кусочков, реки, свалки
            return;

        if (statData == null)
        {
            CustomLogger.DebugLogger.Log(null, "Статистика по затратам не была добавлена. SID материала не попавшего в статистику: " + sid, CustomLogger.LogColor.Grey);
            return;
        }

            if (statData.StatType == StatisticType.Object)// например, если кристаллами покупаем монеты
            {
                // учитываем только сид-монетки, а то, за кристаллы-мы-учтём-его-дважды
                StatisticsCollector.instance.AddToStat(statData, count, sid.ToString());

                // This changes the caller's StatData object, so later uses of the same instance
                // see Action instead of Object. An Object-type spend is recorded three times in
                // total: once here and twice below.
                statData.StatType = StatisticType.Action; // для того, чтобы далее не учитывать ещё и сид-кристаллов учитываем как действия

            }
        StatisticsCollector.instance.AddToStat(statData, count, sid.ToString());       // в сток или из стока
        StatisticsCollector.instance.AddToStat(statData, count, sid.ToString(), true);  // сами траты
    }



    // Геттер-количества-ресурсов-заданного-сида
    public int GetMaterialCount(int sid)
    {
        // Currencies pass ContainsKey even without an entry, and the indexer then inserts a zero
        // entry and returns 0.
        if (sidAndCount.ContainsKey(sid))
            return sidAndCount[sid];
        else
            return 0;
    }

    #region bool-functions...
    // Является-ли-сид-частью-ресурсов:
    // Коинов, гемов, энергии, опыта, рабочих, гостевых экшнов, энергии для рабочих, гостевых экшнов, воды, компоста и обычных=мусорных-ресурсов
    private bool Consider(int sid)
    {
        // Returns false for every id, so no add, take or parse changes `stockValue`, and the
        // dictionary IsPlaced counts no items.
        return false;
    }

    // Бывает-первый-запуск-для-стока
    // Читает-информацию-из-пользовательских-данных
    private void LoadStock(bool isFirstStart)
    {
        // The world state is switched to MAIN_WORLD only while the saved stock is parsed, and then
        // restored, so callers see their original state afterwards.
        WorldState tempCurrentSet = WorldManager.instance.worldState;
        WorldManager.instance.worldState = WorldState.MAIN_WORLD;
        JsonData globalStockJson = SceneGameData.instance.userJsonFile["stock"];
        ParseStockData(globalStockJson, isFirstStart);
        WorldManager.instance.worldState = tempCurrentSet;
        // Each call adds another handler to the workers' change event.
        WorkersController.Instance.mworkers.changeWorkers += RenewWorkersCount;
        TechnoManager.instance.ClearTechnoFromStock();
    }

    #endregion

    /// <summary>
    /// парсинг всего стока (словарь сидов--количества)
    /// </summary>
    /// <param name="stockData">стоки-пользовательский/intro</param>
    /// <param name="NeedEncode">первый запуск игры на данном устройстве(intro-sok needed)/нет (false)</param>
    void ParseStockData(JsonData stockData, bool NeedEncode = false)
    {
        // Keys and values must be numeric strings, or int.Parse throws. Each value goes through
        // the indexer and is stored masked.
        foreach (var key in stockData.Keys)
        {
            var sid = int.Parse(key);
            var count = int.Parse(stockData[key].ToString());
            sidAndCount[sid] = count;
            // количество ресурсов в сундуках локации:
            if (Consider(sid))
            {
                stockValue += count;
            }
        }
    }

    public void SaveKey()
    {
        sidAndCount.SaveKey();
    }

    public void RefreshEnergyLimit()
    {
        var curLvl = User.instance.userLevel;
        if (curLvl == 0)
            curLvl = 1;
        _energyLimit = User.instance.energyLim;
    }

    void LoadIslandStock()
    {
    }

    void RenewWorkersCount(object sender, EventArgs e)
    {
    }

    void CallGemsSpendEvent(int count)
    {
        if (OnHardSpendWithCount != null)
        {
            OnHardSpendWithCount(count);
        }
    }

	/// <summary>
	/// True only when the decoded count is above zero. A currency with no entry reads as 0, so this
	/// returns false.
	/// </summary>
	public bool CheckMaterial(int sid) {
		if (sidAndCount.ContainsKey(sid) && sidAndCount [sid] > 0)
			return true;
        return false;
	}
	/// <summary>
	/// Exactly `count` is enough; e.g. holding 5 and needing 5 returns true, while needing 6
	/// returns false.
	/// </summary>
	public bool CheckMaterial (int sid, int count){
		if (sidAndCount.ContainsKey(sid)) {
			if (sidAndCount [sid] >= count)
				return true;	
			else
				return false;
		}
		else
			return false;
	}

    public Dictionary<int, int> GetBuildings()
    {
        Dictionary<int, int> buildings = new Dictionary<int, int>();
        foreach (var val in sidAndCount.GetStock())
        {
            int sid = val.Key;
            if (IsCurrency(sid) || sid == 0)
                continue;
            if (StorageManager.GetSidType(sid) == "Material")
                continue;
            buildings.Add(val.Key, val.Value);
        }
        return buildings;
    }

    private bool CheckNeedSlaves(int need)
    {
        // Compares against free workers from WorkersController, not against the stored count.
        int haveSlaves = WorkersController.Instance.mworkers.getFreeSlavesCount();
        return haveSlaves >= need;
    }
//Проверяет, что в запасах есть нужные материалы для путешествия. Нужный список материалов передается в параметре need.
    // SelectSea.cs
    public bool CheckMaterial(Dictionary<int, int> need, bool needSlaves = false)
    {
        // An empty `need` returns true. The loop stops at the first id that is missing or short.
        foreach (var val in need)
        {
            int Sid = val.Key;
            int Count = val.Value;
            // With `needSlaves`, the WORKER requirement is judged only by free workers, and the
            // stock entry for WORKER is ignored.
            if (needSlaves && Sid == WORKER)
            {
                bool Check = CheckNeedSlaves(Count);
                if (!Check)
                    return false;
                continue;
            }
            else if (sidAndCount.ContainsKey(Sid))
            {
                if (sidAndCount[Sid] < Count)
                    return false;
            }
            else
                return false;
        }
        return true;
    }

    // Заполняет-запасы-ресурсами-из-переменной
    // Добавление-нового-предмета-с-количеством
    // В-Unit-Item
    void AddToStock(int sid, int count)
    {
        // Goes through the indexer, so a missing id starts from 0 before the amount is added.
        sidAndCount[sid] += count;
        if (Consider(sid))
        {
            stockValue += count;
        }
        // Reaching `needExp` calls LevelUp. EXP gains skip the quest and achievement checks that
        // every other id gets, but still raise StockAddEvent.
        if (sid == EXP)
        {
            if (sidAndCount[EXP] >= User.instance.needExp)
                User.instance.LevelUp();
        }
        else
        {
            CheckQuestAction("stock", "add", sid.ToString(), count);
            AchivementManager.instance.CheckAction("stock", "add", sid, count);
        }

        ExecuteStockAddEvent(sid, count);
    }

    void ExecuteStockAddEvent(int sid, int count)
    {
        if (StockAddEvent != null)
        {
            var stockEventArgs = new StockAddEventArgs() {SID = sid, Count = count};
            StockAddEvent(stockEventArgs);
        }
    }

    // Удаляет определенное количество материала из запасов
    public void RemoveFromStock(int sid, int count)
    {
        // Clamp значения с диапазоне 0 .. int.Max
        sidAndCount[sid] = Mathf.Clamp(sidAndCount[sid] - count, 0, int.MaxValue);
        // Если это цена ресурса, тоже отнимаем.
        if (Consider(sid))
        {
            stockValue -= count;
        }

        //  Если ресурс стал равен нулю, удаляем его.
        if (sidAndCount[sid] == 0)
        {
            // With 3 stored and a count of 5, the clamp stores 0 and the entry is then removed, so
            // the id no longer appears in GetStock.
            sidAndCount.Remove(sid);
        }
    }

    /// <summary>
    /// Raises a single OnStockUpdate after all removals and no OnStockUpdateAdvanced. Unlike
    /// TakeAll, it removes without checking quantities.
    /// </summary>
    public void RemoveAllFromStock(Dictionary<int, int> items)
    {
        foreach (var item in items)
        {
            RemoveFromStock(item.Key, item.Value);
        }
        if (OnStockUpdate != null)
            OnStockUpdate();
    }

    void CheckQuestAction(string controller, string _event, string fId, int count)
    {
        QuestManager.instance.CheckAction(controller, _event, fId, 0, count);
    }

    /// <summary>
    /// Проверка, является ли сид валютой или другими инстурментами, коих НЕ ДОЛЖНО БЫТЬ на карте: рабочие, энергия, действия гостей и тд
    /// </summary>
    /// <param name="sid">сид</param>
    /// <returns></returns>
    public static bool IsCurrency(int sid)
    {
        // True for coins, gems, energy, experience and guest actions. The default branch adds
        // WORKER and WORKER_ENERGY, which cannot be case labels because they are not constants.
        // GetBuildings and StockDictionary.ContainsKey depend on this list.
        switch (sid)
        {
            case COINS:
            case GEMS:
            case ENERGY:
            case EXP:
            case GUEST_ACTIONS:
                return true;
            default:
                return CheckWorkers(sid);
        }
    }

    public static bool CheckWorkers(int sid)
    {
        return sid == Stock.WORKER || sid == Stock.WORKER_ENERGY;
    }
}

/// <summary>
/// Payload for StockAddEvent, carrying the added id and the amount from one AddToStock call.
/// </summary>
public class StockAddEventArgs : EventArgs
{
    public int SID { get; set; }
    public int Count { get; set; }

    
}
