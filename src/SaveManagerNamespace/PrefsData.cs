/*
 * Registry of stored settings. Each public static PrefsData instance pairs one PrefsTypes value
 * with a flag for the sync list and the storage kind, int or string. Reflection collects these
 * instances: GetPrefData caches them on first use and finds one by type, GetPrefsReturnType turns
 * a miss into PrefsReturnType.Null, and GetSyncList keeps only the flagged ones. PrefsManager uses
 * these lookups to pick the PlayerPrefs call for each type, so a type with no entry here cannot be
 * stored or read through it.
 */
using System.Collections.Generic;
using System.Linq;

namespace SaveManagerNamespace
{
    public class PrefsData
    {

        /// <summary>
        /// Entries are found by reflection, so adding a setting needs only a new public static
        /// field here. Its ReturnType decides whether PrefsManager writes it with SetInt or
        /// SetString.
        /// </summary>
        public static readonly PrefsData CurrentSceneChanges = new PrefsData() { NeedSync = false, Type = PrefsTypes.CurrentSceneChanges, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData TimeWhenBonusLevelTake = new PrefsData() { NeedSync = false, Type = PrefsTypes.TimeWhenBonusLevelTake, ReturnType = PrefsReturnType.Int };
        /// <summary>
        /// Entries with NeedSync true are the ones GetSyncList returns.
        /// </summary>
        public static readonly PrefsData GetAchivementsCount = new PrefsData() { NeedSync = true, Type = PrefsTypes.GetAchivementsCount, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData TimeCheckpoint = new PrefsData() { NeedSync = true, Type = PrefsTypes.TimeCheckpoint, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData DayNumber = new PrefsData() { NeedSync = true, Type = PrefsTypes.DayNumber, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData NeedShineCount = new PrefsData() { NeedSync = false, Type = PrefsTypes.NeedShineCount, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData CurrentLanguage = new PrefsData() { NeedSync = true, Type = PrefsTypes.CurrentLanguage, ReturnType = PrefsReturnType.String };

        public static readonly PrefsData DailyQuestStage = new PrefsData() { NeedSync = true, Type = PrefsTypes.DailyQuestStage, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData DailyQuests = new PrefsData() { NeedSync = false, Type = PrefsTypes.DailyQuests, ReturnType = PrefsReturnType.String };

        public static readonly PrefsData MadeGuestActions = new PrefsData() { NeedSync = true, Type = PrefsTypes.MadeGuestActions, ReturnType = PrefsReturnType.Int };

        public static readonly PrefsData BigSaleRubbyStarted = new PrefsData() { NeedSync = false, Type = PrefsTypes.BigSaleRubbyStarted, ReturnType = PrefsReturnType.Int };

        /// <summary>
        /// String entries like this one store the text of whatever value is passed, since
        /// PrefsManager calls ToString before saving.
        /// </summary>
        public static readonly PrefsData WorkersHireData = new PrefsData() { NeedSync = true, Type = PrefsTypes.WorkersHireData, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData TimeForCalendarShine = new PrefsData() { NeedSync = true, Type = PrefsTypes.TimeForCalendarShine, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData OpenCount = new PrefsData() { NeedSync = false, Type = PrefsTypes.OpenCount, ReturnType = PrefsReturnType.Int };

        public static readonly PrefsData OnceAtDay = new PrefsData() { NeedSync = false, Type = PrefsTypes.OnceAtDay, ReturnType = PrefsReturnType.Int };


        public static readonly PrefsData LastUpdateTime = new PrefsData() { NeedSync = false, Type = PrefsTypes.LastUpdateTime, ReturnType = PrefsReturnType.Int };

        public static readonly PrefsData NewUpdateQ = new PrefsData() { NeedSync = true, Type = PrefsTypes.NewUpdateQ, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData NeedConnectGameServices = new PrefsData() { NeedSync = false, Type = PrefsTypes.NeedConnectGameServices, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData LastSceneName = new PrefsData() { NeedSync = false, Type = PrefsTypes.LastSceneName, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData NeedConnectFb = new PrefsData() { NeedSync = false, Type = PrefsTypes.NeedConnectFb, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData TreasureFirstTime = new PrefsData() { NeedSync = false, Type = PrefsTypes.TreasureFirstTime, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData Vip = new PrefsData() { NeedSync = true, Type = PrefsTypes.Vip, ReturnType = PrefsReturnType.Int };

        public static readonly PrefsData ClickRateButton = new PrefsData() { NeedSync = true, Type = PrefsTypes.ClickRateButton, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData NeedSyncSave = new PrefsData() { NeedSync = false, Type = PrefsTypes.NeedSyncSave, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData Port = new PrefsData() { NeedSync = true, Type = PrefsTypes.Port, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData Friends = new PrefsData() { NeedSync = true, Type = PrefsTypes.Friends, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData FriendsData = new PrefsData() { NeedSync = true, Type = PrefsTypes.FriendsData, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData OpenNumber = new PrefsData() { NeedSync = false, Type = PrefsTypes.OpenNumber, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData ViralGiftMidnight = new PrefsData() { NeedSync = false, Type = PrefsTypes.ViralGiftMidnight, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData Createtime = new PrefsData() { NeedSync = false, Type = PrefsTypes.Createtime, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData PlaySoundEfx = new PrefsData() { NeedSync = true, Type = PrefsTypes.PlaySoundEfx, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData PlaySoundMusic = new PrefsData() { NeedSync = true, Type = PrefsTypes.PlaySoundMusic, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData BundleVersionData = new PrefsData() { NeedSync = false, Type = PrefsTypes.BundleVersionData, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData SidToBundleNameDependency = new PrefsData() { NeedSync = false, Type = PrefsTypes.SidToBundleNameDependency, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData StatisticsLog = new PrefsData() { NeedSync = false, Type = PrefsTypes.StatisticsLog, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData CurStatLog = new PrefsData() { NeedSync = false, Type = PrefsTypes.CurStatLog, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData TimeTraveler = new PrefsData() { NeedSync = false, Type = PrefsTypes.TimeTraveler, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData ServerTimeDifference = new PrefsData() { NeedSync = false, Type = PrefsTypes.ServerTimeDifference, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData User = new PrefsData() { NeedSync = false, Type = PrefsTypes.User, ReturnType = PrefsReturnType.String };
        /// <summary>
        /// PrefsManager stores this entry under a per-scene key rather than under the name
        /// "SceneName".
        /// </summary>
        public static readonly PrefsData SceneName = new PrefsData() { NeedSync = false, Type = PrefsTypes.SceneName, ReturnType = PrefsReturnType.String };
        /// <summary>
        /// PrefsManager also keys this entry per world rather than by its type name.
        /// </summary>
        public static readonly PrefsData TempedWorkers = new PrefsData() { NeedSync = false, Type = PrefsTypes.TempedWorkers, ReturnType = PrefsReturnType.String };

        public static readonly PrefsData PushData = new PrefsData() { NeedSync = false, Type = PrefsTypes.PushData, ReturnType = PrefsReturnType.String };
        public static readonly PrefsData CameraPosition = new PrefsData() { NeedSync = false, Type = PrefsTypes.CameraPosition, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData CommunityFriendsCount = new PrefsData() { NeedSync = false, Type = PrefsTypes.CommunityFriendsCount, ReturnType = PrefsReturnType.Int };

        public static readonly PrefsData SessionStart = new PrefsData() { NeedSync = false, Type = PrefsTypes.SessionStart, ReturnType = PrefsReturnType.Int };
        public static readonly PrefsData SessionEnd = new PrefsData() { NeedSync = false, Type = PrefsTypes.SessionEnd, ReturnType = PrefsReturnType.Int };

        #region PrefsData

        /// <summary>
        /// When true, the type is included in GetSyncList.
        /// </summary>
        public bool NeedSync;
        /// <summary>
        /// The lookup key that GetPrefData matches on.
        /// </summary>
        public PrefsTypes Type;
        /// <summary>
        /// Int or String selects the PlayerPrefs call. Any other value makes the write do nothing
        /// and the read return null.
        /// </summary>
        public PrefsReturnType ReturnType;

        /// <summary>
        /// Cache filled on the first GetPrefData call. As a property, it is not among the public
        /// static fields that GetAllFields reads.
        /// </summary>
        public static List<PrefsData> PrefsList { get; private set; }

        /// <summary>
        /// Example output: "NeedSync:True\nType:Vip\nReturnType:Int\n".
        /// </summary>
        public override string ToString()
        {
            string res = "NeedSync:" + NeedSync + "\n";
            res += "Type:" + Type + "\n";
            res += "ReturnType:" + ReturnType + "\n";
            return res;
        }

        #endregion

        #region Static

        /// <summary>
        /// Reads every public static field of this class and casts each value to PrefsData, so a
        /// public static field of another type would make the cast throw. Returns a new list on
        /// each call.
        /// </summary>
        public static List<PrefsData> GetAllFields()
        {
            var thisType = typeof(PrefsData);
            var fields = thisType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

            return fields.Select(field => (PrefsData)field.GetValue(null)).ToList();
        }

        /// <summary>
        /// The first call builds the cache. If two entries shared a Type, the first one in the list
        /// would win. An unregistered type gives null.
        /// </summary>
        public static PrefsData GetPrefData(PrefsTypes type)
        {
            if (PrefsList == null)
                PrefsList = GetAllFields();

            return PrefsList.FirstOrDefault(prefs => prefs.Type == type);
        }

        /// <summary>
        /// Example: Vip gives Int, CurrentLanguage gives String, and a type with no entry gives
        /// Null.
        /// </summary>
        public static PrefsReturnType GetPrefsReturnType(PrefsTypes type)
        {
            PrefsData p = GetPrefData(type);

            if (p == null)
                return PrefsReturnType.Null;

            return p.ReturnType;
        }

        /// <summary>
        /// Reflects anew instead of using PrefsList. For example, the result includes Vip and
        /// CurrentLanguage but not OpenCount.
        /// </summary>
        public static List<PrefsTypes> GetSyncList()
        {
            var prefsData = GetAllFields();

            return prefsData.Where(pref => pref.NeedSync).Select(pref => pref.Type).ToList();
        }

        #endregion
    }
}
