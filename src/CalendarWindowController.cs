/*
 * Runs a monthly calendar in which each day cell of a month can be opened once, either free or for
 * one gem, and opening every day of a month unlocks that month's reward. Progress lives in two
 * static collections: openedMonth maps a month to its opened day ids, and collectedMonthReward
 * lists the months whose reward was taken. Both are loaded from the user JSON shortly after Start
 * and handed out for saving by the static getters. _calendarView is assigned only in OpenCalendar,
 * so that call must come before InitializeContent or any collect, buy or reward method touches the
 * view.
 */
using CustomLogger;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalendarWindowController : MonoBehaviour {
    /// <summary>
    /// Found in the scene on first access and cached; it stays null if no such component exists.
    /// </summary>
    private static CalendarWindowController _instance;
    public static CalendarWindowController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<CalendarWindowController>();
            }
            return _instance;
        }
    }
    [SerializeField] GameObject      buyedItem;
    /// <summary>
    /// Level number at which CheckCalendar schedules the calendar window.
    /// </summary>
    private int                      calendarLevel           = 4;
    /// <summary>
    /// How many months past the real current month ClickNext may move.
    /// </summary>
    private int                      maximumForwardMoveMonth = 1;
    /// <summary>
    /// How many months behind the real current month ClickPrew may move, counted across the year
    /// end.
    /// </summary>
    private int                      maximumBackMoveMonth    = 1;
    private CalendarWindowView       _calendarView;
    private Transform[]              itemTransform;
    private Transform                rewardTransform;
    private int                      rewardId;
    public  const int               CalendarItemHardPrice   = 1;
    /// <summary>
    /// Real date captured once in InvokedStart; it stays fixed while _currentMonth follows
    /// navigation.
    /// </summary>
    private DateTime                 currDate;
    private int _currentMonth;
    private int _currentYear;
    private int _currentDay;

    /// <summary>
    /// Month number 1–12 mapped to the list of opened day ids; static so the save code can read it
    /// through GetCalendarDataToSave.
    /// </summary>
    public static Dictionary<int, List<int>> openedMonth;
    public static List<int> collectedMonthReward;

    /// <summary>
    /// Loading is deferred by 0.1 s, so both static collections stay null until InvokedStart runs.
    /// </summary>
    private void Start() {
        Invoke("InvokedStart", 0.1f);
    }

    public void OpenCalendar() {
        _calendarView   = WindowManager.instance.GetWindow<CalendarWindowView>();
        itemTransform   = _calendarView.itemTransform;
        rewardTransform = _calendarView.rewardTransform;
    }

    /// <summary>
    /// Rebuilds both static collections from the user JSON. calendarGifts is an object keyed by
    /// month number as a string, and each value is an array of day ids. When it is missing or
    /// empty, months 1–12 get empty lists; otherwise only the months present in the save get an
    /// entry.
    /// </summary>
    public void InvokedStart() {
        currDate      = UnixTime.instance.DateTimeFromUnixTime();
        _currentYear  = currDate.Year;
        _currentMonth = currDate.Month;
        _currentDay   = currDate.Day;

        openedMonth = new Dictionary<int, List<int>>();
        collectedMonthReward = new List<int>();
        
        if (SceneGameData.instance.userJsonFile.Keys.Contains("calendarGifts") && SceneGameData.instance.userJsonFile["calendarGifts"] != null 
            && SceneGameData.instance.userJsonFile["calendarGifts"].Count > 0){
            JsonData calendarData = SceneGameData.instance.userJsonFile["calendarGifts"];
            foreach (string monthId in calendarData.Keys) {
                openedMonth.Add(int.Parse(monthId), new List<int>());
                for (int i = 0; i < calendarData[monthId].Count; i++) {
                    openedMonth[int.Parse(monthId)].Add(int.Parse(calendarData[monthId][i].ToString()));
                }
            }
        }else{
            for (int month = 1; month < 13; month++) {
                openedMonth.Add(month, new List<int>());
            }
        }

        if (SceneGameData.instance.userJsonFile.Keys.Contains("collectedReward") && SceneGameData.instance.userJsonFile["collectedReward"] != null && SceneGameData.instance.userJsonFile["collectedReward"].Count > 0) {
            JsonData rewardsCollectedData = SceneGameData.instance.userJsonFile["collectedReward"];
            for (int i = 0; i < rewardsCollectedData.Count; i++) {
                collectedMonthReward.Add(int.Parse(rewardsCollectedData[i].ToString()));
            }
        }else {
            collectedMonthReward = new List<int>();
        }
    }

    /// <summary>
    /// Empties progress for months after the current one up to November, and, once the current
    /// month is past February, also for January and December. Example: in May, months 6–11 plus 1
    /// and 12 are cleared, leaving 2–5.
    /// </summary>
    private void ClearTheYear() {
        for (int month = 1; month <= 11; month++) {
            if (month > _currentMonth) {
                if (openedMonth[month].Count > 0) {
                    openedMonth[month].Clear();
                }
                if (collectedMonthReward.Contains(month)) {
                    collectedMonthReward.Remove(month);
                }
            }
        }

        if (_currentMonth > 2) {
            if (openedMonth[1].Count > 0) {
                openedMonth[1].Clear();
            }

            if (openedMonth[12].Count > 0) {
                openedMonth[12].Clear();
            }

            if (collectedMonthReward.Contains(1)) {
                collectedMonthReward.Remove(1);
            }

            if (collectedMonthReward.Contains(12)) {
                collectedMonthReward.Remove(12);
            }
        }
    }

    /// <summary>
    /// lvl must be a numeric string, since int.Parse throws otherwise; a match with calendarLevel
    /// queues the window two seconds later through StartInit.
    /// </summary>
    public void CheckCalendar(string lvl) {
        int levelNumb = int.Parse(lvl);
        if (levelNumb == calendarLevel) {
            Invoke("StartInit", 2f);
        }
    }

    /// <summary>
    /// Right after InvokedStart, _currentMonth is the real month, so the window opens on it.
    /// </summary>
    public void StartInit() {
        WindowManager.instance.AddWindowToQueue<CalendarWindowView>(WindowPriority.EndOfQueue, null);
        InitializeContent(_currentMonth);
    }

    /// <summary>
    /// Pushes the month's title, opened days, highlighted day and day count to the view;
    /// CalendarData.DataData is indexed directly by month number. The highlighted day is today only
    /// when the real month and year are shown, otherwise 0. The day count uses currDate.Year, so
    /// the current year decides whether February has 28 or 29 days.
    /// </summary>
    private void InitializeContent(int month) {
        _currentMonth = month;
        List<int> monthIndex = openedMonth[_currentMonth];
        string monthTitle = Lang.localeDictionary[ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[_currentMonth].title];
        _calendarView.SetCalendarMonth(monthTitle, monthIndex, _currentMonth == currDate.Month && _currentYear == currDate.Year ? currDate.Day : 0 , DateTime.DaysInMonth(currDate.Year, _currentMonth), _currentMonth);
        rewardId = ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[_currentMonth].reward;
        // The reward title comes from the locale key "storage:<id>:title", and the sprite is
        // looked up by the id as a string.
        string rewardName = Locale.__e("storage:" + rewardId.ToString() + ":title");
        Sprite rewardLabel = SpriteManager.instance.GetSprite(rewardId.ToString());
        _calendarView.SetReward(rewardLabel, rewardName, rewardId);
        _calendarView.SetPuzzleImage();
        CheckRewardAvailable();
    }

    /// <summary>
    /// Free open of a day, ignored if the day is already opened. calendarItemId indexes daysid and
    /// daycount directly, but itemTransform at calendarItemId - 1, so id 1 maps to the first cell
    /// transform. It also tells EverydayBonusManager that today's calendar reward was taken.
    /// </summary>
    public void TryCollectSelected(int calendarItemId) {
        if (!IsItemAvailable(calendarItemId)) {
            return;
        }
        // The day is recorded before items are granted, so a repeated call for the same id returns
        // early.
        openedMonth[_currentMonth].Add(calendarItemId);
        int itemId = ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[_currentMonth].daysid[calendarItemId];
        int itemCount = ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[_currentMonth].daycount[calendarItemId];
        Stock.instance.Add(itemId, itemCount);

        MakeFly(itemId, itemTransform[calendarItemId-1]);

        EverydayBonusManager.instance.GetTodayDayRewardInCalendar();
        CheckRewardAvailable();
    }

    /// <summary>
    /// Grants the same items as TryCollectSelected, then takes one gem through Stock.Take with a
    /// Calendar/buy stat record; it leaves the calendar shine alone.
    /// </summary>
    public void TryBuySelected(int calendarItemId) {
        if (!IsItemAvailable(calendarItemId)) {
            return;
        }

        openedMonth[_currentMonth].Add(calendarItemId);
        int itemId = ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[_currentMonth].daysid[calendarItemId];
        int itemCount = ScriptableObjectManager.Instance.GetData<CalendarData>().DataData[_currentMonth].daycount[calendarItemId];
        Stock.instance.Add(itemId, itemCount);

        MakeFly(itemId, itemTransform[calendarItemId - 1]);
        StatData statData = new StatData {
            StatType = global::StatisticType.Action,
            Controller = "Calendar",
            Action = "buy"
        };

        Stock.instance.Take(Sid.Gem, 1, statData);
        CheckRewardAvailable();
    }

    private bool IsItemAvailable(int calendarItemId) {
        List<int> itemIndex = openedMonth[_currentMonth];
        return !itemIndex.Contains(calendarItemId);
    }

    /// <summary>
    /// The reward is unlocked only when the opened count equals the month's days, e.g. 30 of 30 for
    /// April; any other count locks it. A month already in collectedMonthReward is then overridden
    /// to locked-and-collected. The view's counter finally shows opened/total.
    /// </summary>
    private void CheckRewardAvailable() {

        if (openedMonth[_currentMonth].Count == DateTime.DaysInMonth(_currentYear, _currentMonth)) {
            _calendarView.SetRewardLocked(false, false);
        }else if(openedMonth[_currentMonth].Count != DateTime.DaysInMonth(_currentYear, _currentMonth)){
            _calendarView.SetRewardLocked(true, false);
        }

        if (collectedMonthReward.Contains(_currentMonth)) {
            _calendarView.SetRewardLocked(true, true);
        }
        _calendarView.SetDaysCount(openedMonth[_currentMonth].Count, DateTime.DaysInMonth(_currentYear, _currentMonth));
    }

    /// <summary>
    /// Grants one reward item and records the month as collected; the view's collected state
    /// appears on the next CheckRewardAvailable.
    /// </summary>
    public void GetReward() {
        DebugLogger.Log(this, "получение награды", LogColor.lime);
        Stock.instance.Add(rewardId, 1);

        MakeFly(rewardId, rewardTransform);
        collectedMonthReward.Add(_currentMonth);
    }

    /// <summary>
    /// Spawns the flying-item effect at the transform's position with a count of 1, even when more
    /// items were added to stock.
    /// </summary>
    private void MakeFly(int rewardId, Transform parentTrans) {
        Dictionary<int, int> drop = new Dictionary<int, int>();
        drop.Add(rewardId, 1);
        UITreasure spawner = UITreasure.CreateSpawner(parentTrans.position);

        spawner.GenerateTreasure<IUIDropItem>(drop);
    }

    /// <summary>
    /// From December the next month is January, with no limit check. Otherwise it refuses to move
    /// beyond maximumForwardMoveMonth past the real month: with a real month of 5 and a limit of 1,
    /// month 6 is allowed but 7 is not.
    /// </summary>
    public void ClickNext() {
        if (_currentMonth + 1 == 13) {
            InitializeContent(1);
            return;
        }
        if (_currentMonth+1 > currDate.Month + maximumForwardMoveMonth) {
            return;
        }

        InitializeContent(_currentMonth + 1);
    }

    /// <summary>
    /// Previous from January wraps to December. It stops more than maximumBackMoveMonth
    /// before the current month, counted across the year end, e.g. month 5 allows down to 4.
    /// </summary>
    public void ClickPrew() {
        int prevMonth = _currentMonth - 1 == 0 ? 12 : _currentMonth - 1;
        // Example across the year end: with a real month of 1, moving back to 12 gives (1 - 12 +
        // 12) % 12 = 1, which is allowed, while 11 gives 2, which is refused.
        if ((currDate.Month - prevMonth + 12) % 12 > maximumBackMoveMonth) {
            return;
        }
        InitializeContent(prevMonth);
    }

    /// <summary>
    /// Returns the live static dictionary itself, so the caller sees any later changes.
    /// </summary>
    public static Dictionary<int, List<int>> GetCalendarDataToSave() {
        return openedMonth;
    }

    public static List<int> GetRewardDataToSave() {
        return collectedMonthReward;
    }
}
