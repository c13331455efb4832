/*
 * Keeps, for each world, a record of which friends kicked each floors building and how many times,
 * and runs the kick and stage-upgrade flows for floors units. LoadFloorsData must run first: it
 * builds the static container from the user save and, when any worlds are stored, queues a request
 * for the server's full copy. A kick goes through TryMakeKick, which checks, pays, rewards and
 * adds progress, then reports the kick to the server when the player is in a friend's world.
 * Server answers flow through ParseAnswerData into MergeFriendsKicksData, which writes the new
 * counts into the container and adds any increase to the live unit's capacity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using FloorsSaveData;

public static class FloorsManager
{
    /// <summary>
    /// Stays null until LoadFloorsData parses a save, so every getter that reads it depends on that
    /// call having succeeded first.
    /// </summary>
    static FloorsContainer _floorsData;


    #region Interaction_Methods
    public static void LoadFloorsData()
    {
        // Without a JSON object for the user save, the container is left unset.
        if (SceneGameData.instance.userJsonFile != null && SceneGameData.instance.userJsonFile.IsObject)
        {
            // A save without a "Floors" key passes null, and ParseSaveData turns that into an
            // empty container.
            _floorsData = ParseSaveData(
                    SceneGameData.instance.userJsonFile.Keys.Contains("Floors")
                        ? SceneGameData.instance.userJsonFile["Floors"]
                        : null);

            // Counts worlds, not records, so the server sync is queued whenever at least one world
            // entry was stored.
            if(_floorsData.floorsData.Count > 0)
                GetLastFloorsSaveFromServer();
        }
    }

    /// <summary>
    /// Вернет true, если кик произошёл. Иначе false.
    /// </summary>
    public static bool TryMakeKick<FloorsType>(string worldName, int replaceID, FloorsData.KickData kickData, Vector3 rewardDropPosition) where FloorsType : FloorsPrototype
    {
        // An energy kick also needs a free kick for this building from FriendsManager; donate and
        // material kicks skip this check.
        if (kickData.TypeOfKick == FloorsData.KickType.Energy && !FriendsManager.instance.HasFreeKick(replaceID.ToString()))
        {
            return false;
        }
        else if (!CanKick<FloorsType>(replaceID, kickData))
        {
            return false;
        }

        // Runs before the server report, so local rewards and progress are applied whether or not
        // the request later succeeds.
        MakeKick<FloorsType>(replaceID, kickData, rewardDropPosition);

        if (WorldManager.instance.IsFriendWorld)
        {
            SendKickDataToServer<FloorsType>(worldName, replaceID, kickData);
        }

        return true;
    }

    /// <summary>
    /// Вернет true, если возможно было проапгрейдить.
    /// </summary>
    public static bool TryFinishStage<FloorsType>(int replaceID, FloorsData.FloorData floordata) where FloorsType : FloorsPrototype
    {
        // Needs the unit's capacity to have reached the current stage's threshold; see
        // CanFinishStage.
        if (!CanFinishStage<FloorsType>(replaceID, floordata))
            return false;

        FinishStage<FloorsType>(replaceID, floordata);

        return true;
    }

    static void MakeKick<FloorsType>(int replaceID, FloorsData.KickData kickData, Vector3 rewardDropPosition) where FloorsType : FloorsPrototype
    {
        CustomLogger.DebugLogger.Log(null, "MakeKick", CustomLogger.LogColor.blue);
        // Both this and FinishStage rely on the null check below, because GetFloorsByID only logs
        // when nothing is found.
        Unit unit = GetFloorsByID(replaceID);
        if (!unit)
            return;

        // Payment comes first; if it fails, no reward is generated and no progress is added.
        if (!TakeMaterialsForKick<FloorsType>(kickData))
            return;

        CustomLogger.DebugLogger.Log(null, "MakeKick_2", CustomLogger.LogColor.blue);

        string treasureName = GetKickTreasureName<FloorsType>(kickData);
        var kickReward = Treasures.instance.Generate(treasureName, false, Treasures.TreasureType.FRIEND);

        // Only after a successful energy payment is the free kick for this building used up.
        if(kickData.TypeOfKick == FloorsData.KickType.Energy)
            FriendsManager.instance.KickToFloors(replaceID.ToString());
        Stock.instance.AddAll(kickReward);

        UITreasure spawner = UITreasure.CreateSpawner(rewardDropPosition);
        spawner.GenerateTreasure<UIDropItem>(kickReward);

        // The kick's count is the amount of progress added and the amount reported to quests.
        int kickCount = GetKickCount<FloorsType>(kickData);
        ((FloorsType) unit).AddProgress(kickCount);

        // The quest action is "kick" in a friend's world and "mkick" in the player's own world.
        if (WorldManager.instance.IsFriendWorld)
            QuestManager.instance.CheckAction(typeof(FloorsType).ToString().ToLower(), "kick", unit.sid, kickCount, 1);
        else
            QuestManager.instance.CheckAction(typeof(FloorsType).ToString().ToLower(), "mkick", unit.sid, kickCount, 1);
    }

    static void FinishStage<FloorsType>(int replaceID, FloorsData.FloorData stageData) where FloorsType : FloorsPrototype
    {
        Unit unit = GetFloorsByID(replaceID);
        if (!unit)
            return;

        // The treasure is picked by the unit's stage before UpgradeStage runs, so it belongs to
        // the stage being finished.
        string treasures = GetStageTreasureName<FloorsType>((FloorsType) unit, stageData);
        ((FloorsType) unit).UpgradeStage(treasures);
    }

    static bool TakeMaterialsForKick<FloorsType>(FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        // Energy kicks cost one guest action instead of items.
        if (kickData.TypeOfKick == FloorsData.KickType.Energy)
        {
            if (!Stock.instance.CheckGuestAction())
                return false;

            Stock.instance.MakeGuestAction();
            return true;
        }

        StatData statData = new StatData
        {
            StatType = StatisticType.Action,
            Controller = typeof(FloorsType).ToString().ToLower(),
            Action = "kick"
        };

        // Donate kicks pay the premium price, and other kicks pay one unit of the kick's own item;
        // see GetRequireDictionary.
        Dictionary<int, int> requireItems = GetRequireDictionary<FloorsType>(kickData);

        if(!Stock.instance.TakeAll(requireItems, statData))
            return false;

        return true;
    }
    #endregion

    #region Checking_Methods
    /// <summary>
    /// Decides by the kick data alone; replaceID is not read here.
    /// </summary>
    public static bool CanKick<FloorsType>(int replaceID, FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        if (kickData.TypeOfKick == FloorsData.KickType.Energy)
        {
            if (!Stock.instance.CheckGuestAction())
                return false;

            return true;
        }

        Dictionary<int, int> requireItems = GetRequireDictionary<FloorsType>(kickData);

        // Fails if even one required item is short, e.g. a need of {sid: 1} with 0 in stock.
        bool hasNotEnaugthMaterials = 
            requireItems.Any((itemPair) => Stock.instance.GetMaterialCount(itemPair.Key) < itemPair.Value);
        if(hasNotEnaugthMaterials)
            return false;

        return true;
    }

    public static bool CanFinishStage<FloorsType>(int replaceID, FloorsData.FloorData stageData) where FloorsType : FloorsPrototype
    {
        Unit unit = GetFloorsByID(replaceID);
        if (!unit)
            return false;

        int maxProgressCount = GetMaxProgressCount<FloorsType>((FloorsType) unit, stageData);

        // Example: with stageLevel [10, 25, 50] and the unit at stage 1, the unit needs a capacity
        // of at least 25.
        return ((FloorsType) unit).capacity >= maxProgressCount;
    }
    #endregion

    #region Data_Getters
    public static int GetMaxProgressCount<FloorsType>(FloorsPrototype floor, FloorsData.FloorData stageData) where FloorsType : FloorsPrototype
    {
        // The unit's current stage indexes stageLevel, so the stage must lie within the array's
        // range.
        return stageData.stageLevel[floor.GetStage()];
    }

    private static string GetStageTreasureName<FloorsType>(FloorsPrototype floor, FloorsData.FloorData stageData) where FloorsType : FloorsPrototype
    {
        return stageData.stageTreasure[floor.GetStage()];
    }

    private static string GetKickTreasureName<FloorsType>(FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        return kickData.treasure;
    }

    private static int GetKickCount<FloorsType>(FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        return kickData.count;
    }

    public static Dictionary<int, int> GetRequireDictionary<FloorsType>(FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        // Donate kicks get the premium list; every other kick type gets the regular list.
        return IsPremium<FloorsType>(kickData) ?
                        GetPremiumRequireItems<FloorsType>(kickData.sid) :
                        GetRequireItems<FloorsType>(kickData.sid);
    }

    static bool IsPremium<FloorsType>(FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        return kickData.TypeOfKick == FloorsData.KickType.Donate;
    }

    static bool IsFriend<FloorsType>(FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        return kickData.TypeOfKick == FloorsData.KickType.Energy;
    }

    static Dictionary<int, int> GetRequireItems<FloorsType>(int sid) where FloorsType : FloorsPrototype
    {
        return new Dictionary<int, int>() { { sid, 1 } };
    }

    static Dictionary<int, int> GetPremiumRequireItems<FloorsType>(int sid) where FloorsType : FloorsPrototype
    {
        // The amount is the price from the storage entry of the kick's sid, charged under the
        // fixed item key 3.
        return new Dictionary<int, int>() { { 3, StorageManager.GetSid(sid).price  } };
    }
    #endregion

    #region Communication_With_SaveData_Container
    /// <summary>
    /// Maps a unit type to its save-data type; only MFloors is mapped, to MFloorsData, and any
    /// other type logs an error and yields null.
    /// </summary>
    static Type GetSaveDataType<FloorsType>() where FloorsType : FloorsPrototype
    {
        var switchCaseDictionary = new Dictionary<Type, Func<Type>>()
        {
            { typeof(MFloors), () => typeof(MFloorsData) }
        };

        return switchCaseDictionary.ContainsKey(typeof(FloorsType)) ?
                    switchCaseDictionary[typeof(FloorsType)]() :
                    SwitchCaseError<Type>(typeof(FloorsType));
    }

    static TypeName SwitchCaseError<TypeName>(Type missingType)
    {
        CustomLogger.DebugLogger.Error(missingType.Name, "Данный тип Floors отсутствует в switch-case. Нужно добавить этот тип.");
        return default(TypeName);
    }

    /// <summary>
    /// Logs when no unit has this id or the unit is not a FloorsPrototype, but still returns what
    /// it found, so callers must check for null themselves.
    /// </summary>
    static Unit GetFloorsByID(int replaceID)
    {
        Unit unit = UnitsManager.instance.FindById(replaceID);
        if (!unit || !(unit is FloorsPrototype))
        {
            CustomLogger.DebugLogger.Error(null, "Floors Unit не найден! ID искомого объекта: " + replaceID);
        }
        return unit;
    }
    #endregion

    #region Sending_To_Server_Methods
    static void SendKickDataToServer<FloorsType>(string worldName, int replaceID, FloorsData.KickData kickData) where FloorsType : FloorsPrototype
    {
        // The world id sent is this fixed value, not the worldName argument.
        string adminWorldID = "4";

        // The fields "uID" and "fID" carry the friend's id and the current user's id, in that
        // order.
        Dictionary<string, string> data = new Dictionary<string, string>()
        {
            {"ctr", "floors"},
            {"act", "mfkick"},
            {"kickCount", GetKickCount<FloorsType>(kickData).ToString()},
            {"uID", FriendData.instance.friendId},
            {"fID", User.instance.userID},
            {"replaceID", replaceID.ToString()},
            {"wID", adminWorldID}
        };

        // The request starts without a completion handler, so any reply to the kick report is not
        // handled here.
        WebRequestResult requestObject = WebRequestPost.StartSocketWebRequest(data, WebRequestPost.RouteType.NULL);
    }

    public static void UpdateFloorsSaveDataFromServer(string worldName, int replaceID, System.Action callback)
    {
        // Opens a wait window, which RequestCourutine closes after the reply has been parsed.
        WindowManager.instance.AddWindowToQueue<WaitToLoadWindow>(WindowPriority.OverOtherWindows);

        string adminWorldID = "4";

        Dictionary<string, string> requestData = new Dictionary<string, string>();
        // In a friend's world the request uses the friend's id and the given world name; in the
        // player's own world it uses the user's id and the fixed world id.
        if (WorldManager.instance.IsFriendWorld)
        {
            requestData = new Dictionary<string, string>()
            {
                {"ctr", "floors"},
                {"act", "getfloorsdata"},
                {"uID", FriendData.instance.friendId},
                {"replaceID", replaceID.ToString()},
                {"wID", worldName},
            };
        }
        else
        {
            requestData = new Dictionary<string, string>()
            {
                {"ctr", "floors"},
                {"act", "getfloorsdata"},
                {"uID", User.instance.userID},
                {"replaceID", replaceID.ToString()},
                {"wID", adminWorldID}
            };
        }
        WebRequestResult requestObject = WebRequestPost.StartSocketWebRequest(requestData, WebRequestPost.RouteType.NULL);

        // The "wID" value sent becomes the world name that the reply is stored under.
        SocialNetworking.instance.StartCoroutine(RequestCourutine(requestObject, requestData["wID"], callback));
    }


    static IEnumerator RequestCourutine(WebRequestResult result, string worldName, Action callback = null)
    {
        // Polls the request every WebRequestPost.WAIT seconds until it reports finished.
        while(!result.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }

        // The callback runs inside ParseAnswerData, before the wait window closes.
        ParseAnswerData(result.resultString, worldName, callback);
        if(WaitToLoadWindow.instance)
            WaitToLoadWindow.instance.CloseWindow();
    }

    static void GetLastFloorsSaveFromServer()
    {
        Dictionary<string, string> requestData = new Dictionary<string, string>()
        {
            {"ctr", "floors"},
            {"act", "getallfloorsdata"},
            {"uID", User.instance.userID}
        };

        // Pairs the handler with its request so SocialNetworking can send it later and pass the
        // raw reply string to MergeFloorsSaveFromServer.
        Dictionary<Action<string>, Dictionary<string, string>> offlineRequestData =
            new Dictionary<Action<string>, Dictionary<string, string>>()
        {
            { MergeFloorsSaveFromServer, requestData }
        };
		PaiLogger.AddLog("GetLastFloorsSaveFromServer");
		if(SocialNetworking.instance != null)
			SocialNetworking.instance.AddToPreSendRequest(offlineRequestData);
    }

    static void MergeFloorsSaveFromServer(string resultString)
    {
		PaiLogger.AddLog("MergeFloorsSaveFromServer " + resultString);
        // No world name is passed, because the full dump names its worlds itself; see
        // ParseDataFromServer.
        ParseAnswerData(resultString, null);
    }
    #endregion

    #region Result_Server_Data_Methods
    static void ParseAnswerData(string resultString, string worldName = null, Action callback = null)
    {
        // Empty or "ERROR" replies are logged, and the method returns before the callback.
        if (resultString == string.Empty || resultString == "ERROR")
        {
            Debug.LogError(resultString);
            return;
        }
        try
        {
            JsonData result = JsonMapper.ToObject(resultString);
            // A reply without an "error" key also returns here, without calling the callback.
            if (!result.Keys.Contains("error"))
                return;

            string error = result["error"].ToString();
            switch (error)
            {
                // ответ на getfloorsdata
                case ("0"):
                    // Reads data.result, which holds either one record or a full "floorsData"
                    // dump.
                    if(result.Keys.Contains("data")) 
                        ParseDataFromServer(result["data"]["result"], worldName);
                    break;

                // В сохранениях по данному ID этого Floors не найдено!
                case ("59"):
                case ("9"):
                    CustomLogger.DebugLogger.Log(null, "В сохранениях по данному ID этого Floors не найдено!", CustomLogger.LogColor.aqua);
                    break;
                // ответ на getallfloorsdata
                // Сохранение по Floors не найдено!
                case ("79"):
                    CustomLogger.DebugLogger.Log(null, "Сохранение по Floors не найдено!", CustomLogger.LogColor.aqua);
                    break;
                // ответ на mkick
                // ответ на mfkick
                
                default:
                    CustomLogger.DebugLogger.Error(error, "Ошибка сервера при попытке записать кик другу: " + error);
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            Debug.LogError(resultString);
        }

        if(callback != null)
            callback();
    }

    static void ParseDataFromServer(JsonData resultData, string worldName = null)
    {
        // A full dump is nested as world name, then replaceID, then record; any other shape is
        // treated as one record for worldName.
        if(resultData.Keys.Contains("floorsData"))
        {
            JsonData allFloors = resultData["floorsData"];
            foreach (string currWorldName in allFloors.Keys)
            {
                foreach (string currReplaceID in allFloors[currWorldName].Keys)
                {
                    AddNewFloorsDataToSave(allFloors[currWorldName][currReplaceID], currWorldName);
                }
            }
        }
        else
        {
            AddNewFloorsDataToSave(resultData, worldName);
        }
    }

    static void AddNewFloorsDataToSave(JsonData floorsData, string worldName)
    {
        // Records without a "type" key are ignored.
        if (string.IsNullOrEmpty(floorsData.ToString()) || !floorsData.Keys.Contains("type"))
            return;

        Type floorType = Type.GetType(floorsData["type"].ToString());
        int floorReplaceID = int.Parse(floorsData["replaceID"].ToString());
        Dictionary<string, int> friendsKicks =
            floorsData["friendsKicks"].Keys.ToDictionary(
                (friendID => friendID),
                (friendID => int.Parse(floorsData["friendsKicks"][friendID].ToString())));

        // Records are always merged as MFloors, so they are stored and looked up as MFloorsData.
        MergeFriendsKicksData<MFloors>(worldName, floorReplaceID, friendsKicks);
    }

    // FloorsType для метода указывается НЕ тот, который в makeKick,
    // а тот, который используется после него в матоде.
    public static void MergeFriendsKicksData<FloorsType>(string worldName, int replaceID, Dictionary<string, int> friendsKicks) where FloorsType : FloorsPrototype
    {
        // For a world the container doesn't hold yet, the lookup creates an empty record first, so
        // null is returned only for an unknown replaceID in a known world.
        if (GetSaveDataByUnitType<FloorsType>(worldName, replaceID) == null)
            return;

        Dictionary<string, int> friendsKicksInSave = GetSaveDataByUnitType<FloorsType>(worldName, replaceID).friendsKicks;

        int prevKickCount = friendsKicksInSave.Values.Sum();

        // Incoming counts replace stored counts per friend instead of adding to them; friends
        // missing from the input keep their stored values.
        foreach (string friendID in friendsKicks.Keys)
        {
            if (friendsKicksInSave.ContainsKey(friendID))
                friendsKicksInSave[friendID] = friendsKicks[friendID];
            else
                friendsKicksInSave.Add(friendID, friendsKicks[friendID]);
        }

        int currentKickCount = friendsKicksInSave.Values.Sum();
        // Example: stored {a:2, b:1} sums to 3; input {a:4, c:1} gives {a:4, b:1, c:1}, which sums
        // to 6, so capacity grows by 3. A decrease is never applied.
        int kicksDifference = currentKickCount - prevKickCount;

        if(kicksDifference > 0)
        {
            UpdateUnitKicks(worldName, replaceID, kicksDifference);
        }
        CustomLogger.DebugLogger.Log(null, "kicksDifference =" + kicksDifference + " After " + currentKickCount + "Before " + prevKickCount, CustomLogger.LogColor.blue);
    }

    static void UpdateUnitKicks(string worldName, int replaceID, int kicksDifference)
    {
        // Only a unit in the world currently loaded is changed; the other worlds keep just the
        // updated record.
        if (worldName != WorldManager.instance.currentWorldName)
            return;

        Unit unit = UnitsManager.instance.FindById(replaceID);
        if (unit == null)
            return;

        unit.capacity += kicksDifference;
        // The new capacity is saved through WorldManager after the change.
        WorldManager.instance.UpdateUnit(worldName, unit);
    }
    #endregion

    #region Working_With_FloorsContainer
    public static FloorsDataType GetFloorsSaveData<FloorsDataType>(string worldName, int replaceID) where FloorsDataType : FloorsDataPrototype
    {
        // Delegates to the container, which adds a world entry when it is missing; the cast yields
        // null if the stored record is of another type.
        return _floorsData.GetFloorsData<FloorsDataType>(worldName, replaceID) as FloorsDataType;
    }

    static FloorsDataPrototype GetSaveDataByUnitType<FloorsType>(string worldName, int replaceID) where FloorsType : FloorsPrototype
    {
        Type saveDataType = GetSaveDataType<FloorsType>();
        // Reflection is used here because the save-data type is known only at run time; it calls
        // GetFloorsSaveData with the type mapped from FloorsType.
        System.Reflection.MethodInfo reflectMethod = typeof(FloorsManager).GetMethod("GetFloorsSaveData");
        System.Reflection.MethodInfo generic = reflectMethod.MakeGenericMethod(new Type[] { saveDataType });
        FloorsDataPrototype result = (FloorsDataPrototype)generic.Invoke(null, new object[] { worldName, replaceID });

        return result;
    }

    public static FloorsContainer GetAllFloorsData()
    {
        return _floorsData;
    }

    public static List<string> GetHelpedFriendsList<FloorsDataType>(string worldName, int replaceID) where FloorsDataType : FloorsDataPrototype
    {
        return _floorsData.GetHelpedFriendsList<FloorsDataType>(worldName, replaceID);
    }

    public static void DeleteFloorsData(string worldName, int replaceID)
    {
        _floorsData.DeleteFloorsData(worldName, replaceID);
    }
    #endregion

    #region Parsing
    /// <summary>
    /// Each world holds an array of records, each with "type", "replaceID", "friendsKicks" and an
    /// optional "additionalData".
    /// </summary>
    static FloorsContainer ParseSaveData(JsonData floorsContainer)
    {
        Dictionary<string, List<FloorsDataPrototype>> floorsData = new Dictionary<string, List<FloorsDataPrototype>>();

        if (floorsContainer == null)
            return new FloorsContainer(floorsData);

        JsonData floorsNode = floorsContainer["floorsData"];
        foreach (string worldName in floorsNode.Keys)
        {
            JsonData worldData = floorsNode[worldName];

            List<FloorsDataPrototype> loadedFloors = new List<FloorsDataPrototype>();

            for (int floorsNumber = 0; floorsNumber < worldData.Count; floorsNumber++)
            {
                // Records whose type name Type.GetType cannot resolve are skipped, and the rest of
                // the world still loads.
                Type floorType = Type.GetType(worldData[floorsNumber]["type"].ToString());
                if (floorType == null)
                    continue;

                int floorReplaceID = int.Parse(worldData[floorsNumber]["replaceID"].ToString());
                Dictionary<string, int> friendsKicks =
                            worldData[floorsNumber]["friendsKicks"].Keys.ToDictionary(
                                (friendID => friendID),
                                (friendID => int.Parse(worldData[floorsNumber]["friendsKicks"][friendID].ToString())));

                // The constructor is chosen by whether "additionalData" is present, so the
                // record's type must have a matching two- or three-argument constructor.
                if (worldData[floorsNumber].Keys.Contains("additionalData"))
                {
                    object additionalData = worldData[floorsNumber]["additionalData"];
                    loadedFloors.Add((FloorsDataPrototype)Activator.CreateInstance(floorType, floorReplaceID, friendsKicks, additionalData));
                }
                else
                {
                    loadedFloors.Add((FloorsDataPrototype)Activator.CreateInstance(floorType, floorReplaceID, friendsKicks));
                }
            }

            // Each world name may appear only once here; the save's object keys supply these
            // names.
            floorsData.Add(worldName, loadedFloors);
        }

        return new FloorsContainer(floorsData);
    }
    #endregion
}
