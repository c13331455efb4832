/*
 * Writes the player's progress to PlayerPrefs and to files through App.WriteFile, and supplies the
 * keys and server paths for each part of that save. SaveUserData runs on quit, on pause, or on
 * request. It stores the current world's unit changes, then builds one dictionary with a value for
 * every UserSaveType, serializes it with Json.NET and flushes PlayerPrefs. GetObjectForSave
 * supplies the live object for each type, and UserSaveTypeExtension maps each type to its JSON
 * key, server name, server path and sync flag. A new UserSaveType needs a case in
 * GetObjectForSave, or every save throws.
 */
using System;
using System.Collections.Generic;
using SaveManagerNamespace;
using UnityEngine;
using UserSaveExtensions;
using Newtonsoft.Json;


public class SaveManager : MonoBehaviour
{

    static SaveManager _instance;

    /// <summary>
    /// When set, SaveUserData returns false without writing anything.
    /// </summary>
    public bool dontSave;

    public static SaveManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SaveManager>();
            }
            return _instance;
        }
    }

    void OnApplicationQuit()
    {
        SaveUserData();
    }

    /// <summary>
    /// Saves only when the app goes to the background, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) SaveUserData();
    }

    /// <summary>
    /// Returns false when saving is disabled or a tutorial is running, and true once everything is
    /// written. An exception from GetObjectForSave comes after the world changes are stored but
    /// before the user data is.
    /// </summary>
    public bool SaveUserData()
    {
        if (dontSave) return false;
        if (WorldManager.instance.IsTutorial) return false;

        var s = string.Empty;

        // Unit changes are written only outside a friend's world.
        if (!WorldManager.instance.IsFriendWorld)
        {
            s = JsonConvert.SerializeObject(WorldManager.instance.helper.CurrentUnitChanges);
            PrefsManager.SetObj(PrefsTypes.CurrentSceneChanges, s);
            App.WriteFile("SAVE_WORLD", s);

            // The merge runs after the changes are stored, and only when a world change is
            // pending.
            if (App.instance.needChangeWorld)
                WorldManager.instance.MergeUnitData();
        }

        var saveDictionary = GenerateSaveDic();

        var saveString = JsonConvert.SerializeObject(saveDictionary);
        PrefsManager.SetObj(PrefsTypes.User, saveString);
        App.WriteFile("USER_SAVE", saveString);

        FriendsManager.instance.SaveFriendData();

        // Records the world to return to, but not while on a friend's island.
        if (!String.IsNullOrEmpty(App.instance.ChangeWorldName) && !FriendData.instance.isFriendIsland())
        {
            PrefsManager.SetObj(PrefsTypes.LastSceneName, App.instance.ChangeWorldName);
        }

        // Flushes the PlayerPrefs writes above to disk in one step.
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Keys come from GetSaveName, and Dictionary.Add throws on a repeated key, so every save type
    /// must map to a distinct name.
    /// </summary>
    Dictionary<string, object> GenerateSaveDic()
    {
        var dic = new Dictionary<string, object>();

        var saveTypes = Enum.GetValues(typeof(UserSaveType));

        foreach (UserSaveType saveValue in saveTypes)
        {
            UserSaveType type = saveValue;
            var name = type.GetSaveName();
            var saveObject = GetObjectForSave(type);

            dic.Add(name, saveObject);
        }

        return dic;
    }

    /// <summary>
    /// Returns the live object for one save type, which Json.NET serializes as it is at call time.
    /// </summary>
    public object GetObjectForSave(UserSaveType type)
    {
        switch (type)
        {
            case UserSaveType.Stock:
                CustomLogger.DebugLogger.Log(this, "UserSaveType.Stock");
                return Stock.instance.GetStock();
            case UserSaveType.Shop:
                return SceneGameData.instance.ShopItemsData;
            case UserSaveType.ShipHold:
                return SceneGameData.instance.shipSidAndCount.GetDictionary();
            case UserSaveType.HoldLevel:
                return UserController.instance.backPackLevel;
            case UserSaveType.OpenZones:
                return WorldManager.instance.openZones;
            case UserSaveType.Levels:
                return User.instance.userLevel;
            case UserSaveType.Quests:
                return QuestManager.instance.questDataDictionary;
            case UserSaveType.Achivements:
                return AchivementManager.instance.achivements;
            case UserSaveType.Actions:
                return SalesManager.Instance._actionsArchive;
            case UserSaveType.Sales:
                return SalesManager.Instance._salesArchive;
            case UserSaveType.Bigsale:
                return SalesManager.Instance._bigsaleArchive;
            case UserSaveType.Bulks:
                return SalesManager.Instance._bulksArchive;
            case UserSaveType.Energy:
                return EnergyManager.instance.lastGetTime;
            case UserSaveType.IsTutorial:
                return UserController.instance.isTutorial;
            case UserSaveType.CalendarGifts:
                return CalendarWindowController.GetCalendarDataToSave();
            case UserSaveType.CollectedReward:
                return CalendarWindowController.GetRewardDataToSave();
            case UserSaveType.OpenedChapter:
                return QuestManager.instance.GetChapterDataToSave();
            case UserSaveType.ShowRateWind:
                return NotificationManager.instance.GetRateShow();
            case UserSaveType.ShowFbWind:
                return NotificationManager.instance.GetFBShow();
            case UserSaveType.NewUpdateQuests:
                return QuestManager.instance.GetNewQuests();
            case UserSaveType.FriendsWorkersHire:
                return FriendsWorkersHire.Instance.FriendsData;
            case UserSaveType.UID:
                return User.instance.userID;

            case UserSaveType.wl:
            {
                // Stores the wish list ID as a one-entry map from the ID to itself, so 42 becomes
                // {42: 42}. A zero or negative ID gives an empty map.
                if (User.instance.wishListID > 0)
                {
                    return new Dictionary<int, int> { {User.instance.wishListID, User.instance.wishListID } };
                    
                }
                else
                {
                    return new Dictionary<int, int> ();
                }
            }

            case UserSaveType.Floors:
                return FloorsManager.GetAllFloorsData();
            case UserSaveType.BuyedCharacters:
                return UserController.instance.GetCharactersToSave();
            // Any type without a case here throws, which aborts the whole user save.
            default:
                CustomLogger.DebugLogger.Log(this, "Need Add Returned Obj in SaveManager - GetObjectForSave", CustomLogger.LogColor.Red);
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }

    
}

namespace UserSaveExtensions
{
    /// <summary>
    /// Maps each UserSaveType to the names and paths used for local and server storage.
    /// </summary>
    public static class UserSaveTypeExtension
    {
        /// <summary>
        /// Gives the key of each type in the local save dictionary. Types without a case use the
        /// enum name, and BuyedCharacters takes its key from OpenCharacters.jsonName.
        /// </summary>
        public static string GetSaveName(this UserSaveType saveType)
        {
            switch (saveType)
            {
                    case UserSaveType.UID:
                        return "uid";
                    
                case UserSaveType.Shop:
                    return "shop";
                case UserSaveType.Stock:
                    return "stock";
                case UserSaveType.Achivements:
                    return "achivements";
                case UserSaveType.Actions:
                    return "actions";
                case UserSaveType.Sales:
                    return "sales";
                case UserSaveType.Bigsale:
                    return "bigsale";
                case UserSaveType.Bulks:
                    return "bulks";
                case UserSaveType.Energy:
                    return "energy";
                case UserSaveType.IsTutorial:
                    return "isTutorial";
                case UserSaveType.CalendarGifts:
                    return "calendarGifts";
                case UserSaveType.CollectedReward:
                    return "collectedReward";
                case UserSaveType.OpenedChapter:
                    return "openedChapter";
                case UserSaveType.ShowRateWind:
                    return "showRateWind";
                case UserSaveType.ShowFbWind:
                    return "showFBWind";
                case UserSaveType.NewUpdateQuests:
                    return "newUpdateQuests";
                case UserSaveType.ShipHold:
                    return "shipHold";
                case UserSaveType.HoldLevel:
                    return "holdLevel";
                case UserSaveType.OpenZones:
                    return "openZones";
                case UserSaveType.Levels:
                    return "levels";
                case UserSaveType.Quests:
                    return "quests";
                case UserSaveType.Floors:
                    return "Floors";
                case UserSaveType.wl:
                    return "wl";
                case UserSaveType.BuyedCharacters:
                    return OpenCharacters.jsonName;
                default:
                    return saveType.ToString();

            }
        }
        /// <summary>
        /// Levels, OpenZones and ShipHold get their own server names; other types keep the enum
        /// name.
        /// </summary>
        public static string GetServerSaveName(this UserSaveType saveType)
        {
            switch (saveType)
            {
                case UserSaveType.Levels:
                    return "level";
                case UserSaveType.OpenZones:
                    return "worlds";
                case UserSaveType.ShipHold:
                    return "shipHold";
                default:
                    return saveType.ToString();
            }
        }

        /// <summary>
        /// Stock, Quests and Achivements are not synced; every other type is.
        /// </summary>
        public static bool NeedSyncWithServer(this UserSaveType saveType)
        {
            bool nsync = true;
            switch (saveType)
            {
                case UserSaveType.Stock:
                    nsync = false;
                    break;
                case UserSaveType.Quests:
                    nsync = false;
                    break;
                case UserSaveType.Achivements:
                    nsync = false;
                    break;
            }

            return nsync;
        }

        /// <summary>
        /// Builds data/json/user/ plus the server name, so Levels gives data/json/user/level and
        /// Energy gives data/json/user/Energy. Stock, Quests and Achivements use their own paths
        /// instead.
        /// </summary>
        public static string GetServerPath(this UserSaveType saveType)
        {
            var path = "data/json/user/" + saveType.GetServerSaveName();
            
            switch (saveType)
            {
                case UserSaveType.Stock:
                    path = "data/json/stock";
                    break;
                case UserSaveType.Quests:
                    path = "data/json/quest";
                    break;
                case UserSaveType.Achivements:
                    path = "data/json/ach";
                    break;
            }

            return path;
        }
    }


}
