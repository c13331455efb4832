/*
 * Boots a game scene in Awake. It fires SceneLoad, makes sure default save and world data exist in
 * prefs, parses the bundled configuration, loads each subsystem in a fixed order, then starts
 * observers. The order carries dependencies: the configuration is assigned before anything reads
 * it, and scene data is parsed before its world, user and tutorial fields are read. Scene JSON is
 * cleared only after the loaders have used it.
 */
using System;
using System.IO;
using LitJson;
using Observable;
using PushNotifications;
using SaveManagerNamespace;
using UnityEngine;
using UnityEngine.SceneManagement;
using Camera = UnityEngine.Camera;
using Debug = UnityEngine.Debug;

public class LoadManager : MonoBehaviour {
	private bool isFirstStart = false;

	public static event Action SceneLoad;

	private void Awake() {
		QuasatoLogger.AddLog("Awake LoadManager");
		OnSceneLoad();
		isFirstStart = CheckDefaultSave();
		// Must come before any read of GameData.instance.jsonData, whose getter otherwise queues
		// an error window.
		GameData.instance.jsonData = JsonMapper.ToObject(GameData.instance.ReadFromResources("Data/GameData"));
		SpriteManager.instance.InitializeSpriteManager();
		SceneGameData.instance.ParseSceneData();
		UserController.instance.serverUserJsonFile = new JsonData();
		UserController.instance.serverUserJsonFile["worlds"] = SceneGameData.instance.userCurrentWorldFile;
		SceneGameData.instance.LoadShop();
		SceneGameData.instance.LoadShip();

		WorldManager.instance.LoadWorld();

		Stock.instance.LoadStockData(isFirstStart);
		User.instance.LoadLevel();

		LoadUpdatesNewQuests();

		QuestManager.instance.LoadQuests();
		AchivementManager.instance.LoadAchivements();
		DailyQuestManager.instance.LoadQuests();

		FriendsManager.instance.ReadFriendData();
		EnergyManager.instance.LoadEnergy();
		GuestBonusManager.instance.LoadRewardData();

		// May switch worldState to TUTORIAL, and the unit merge below runs only outside a friend's
		// world.
		CheckTutorialOrNot();

		if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD) {
			WorldManager.instance.MergeUnitData();
		}

		TipsController.instance.Initialize();
		App.instance.InitScreenInch();
		SceneGameData.instance.ClearSceneJsonData();
		PushManager.LoadDataFromPrefs();
		ObserverFactory.StartObservers();
		QuasatoLogger.AddLog("LoadManager Finish");
		FloorsManager.LoadFloorsData();
	}

	private void LoadUpdatesNewQuests() {
		QuestManager.instance.CheckUpdatesInSave();
		UpdateNewsManager.instance.CheckUpdatesInQuests();
	}

	/// <summary>
	/// A missing or unparsable isTutorial flag is logged as a warning and treated as false. When
	/// true, it creates a TutorialController at phase 1 and a TalkDialogManager on new objects, and
	/// marks the user and world as in tutorial.
	/// </summary>
	private void CheckTutorialOrNot() {
		var userData = SceneGameData.instance.userJsonFile;

		var isTutorial = false;
		try{
			isTutorial = bool.Parse(userData["isTutorial"].ToString());
		}catch{
			Debug.LogWarning("Check Tutorial Phase in Save.json");
		}
		if (isTutorial) {
			var obj = new GameObject();
			obj.name = "TutorialController";
			var tutController = obj.AddComponent<TutorialController>();
			tutController.tutoPhase = 1;
			UserController.instance.isTutorial = true;
			WorldManager.instance.worldState = WorldState.TUTORIAL;

			var dialogManagerObject = new GameObject();
			dialogManagerObject.name = "DialogManager";
			var tutDialog = dialogManagerObject.AddComponent<TalkDialogManager>();
		}
	}

	/// <summary>
	/// First start holds when TimeTraveler asks for it (NeedFirstStart equals 1, then reset to -1)
	/// or when no user save exists, in which case the bundled default save is stored. The
	/// scene-name pref is filled from the Worlds resource named after the active scene only when
	/// empty.
	/// </summary>
	private bool CheckDefaultSave() {
		var isFirstStart = false;

		var saveData = PrefsManager.GetObj(PrefsTypes.User).ToString();

		isFirstStart = TimeTraveler.instance.NeedFirstStart == 1;
		TimeTraveler.instance.NeedFirstStart = -1;

		if (saveData == string.Empty) {
			var userJson = GameData.instance.ReadFromResources("DefaultSaveData/Save");
			isFirstStart = true;
			PrefsManager.SetObj(PrefsTypes.User, userJson);
			QuasatoLogger.AddLog("DefaultSaveData");
		}

		string _sceneName = PrefsManager.GetObj(PrefsTypes.SceneName).ToString();
		if (_sceneName != string.Empty) {
			return isFirstStart;
		}

		string sceneWorld = GameData.instance.ReadFromResources("Worlds/"+SceneManager.GetActiveScene().name);
		PrefsManager.SetObj(PrefsTypes.SceneName, sceneWorld);

		return isFirstStart;
	}

	private string ReadDefaultSaveFile(string fileName) {
		TextAsset textAsset = (TextAsset)Resources.Load("Worlds/" + fileName, typeof(TextAsset));
		MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
		StreamReader streamReader = new StreamReader(memoryStream);
		string fileContents = string.Empty;
		while (!streamReader.EndOfStream)
			fileContents += streamReader.ReadLine();
		streamReader.Close();
		return fileContents;
	}

	/// <summary>
	/// Compares up to four dot-separated numeric parts and returns true when the app version is at
	/// least gameVersion. Example: 1.2.10 against 1.2.9 is decided true at the third part, and 1.2
	/// against 1.2.5 is true because only shared parts are compared. Non-numeric parts throw.
	/// </summary>
	public static bool CheckVersion(string gameVersion) {
		string playerVersion = Application.version;
		int depth = 4;
		string[] playerVersionArr = playerVersion.Split(new char[] { '.' }, depth);
		string[] gameVersionArr = gameVersion.Split(new char[] { '.' }, depth);

		int count = Mathf.Min(playerVersionArr.Length, gameVersionArr.Length);
		for (int i = 0; i < count; i++) {
			int pV = int.Parse(playerVersionArr[i]);
			int gV = int.Parse(gameVersionArr[i]);
			if (pV > gV)
				return true;
			if (pV < gV)
				return false;
		}
		return true;
	}

	private void CreateTimer() {
		GameObject timerObj = new GameObject();
		timerObj.name = "Timer";
		timerObj.AddComponent<Timer>();
	}

    private static void OnSceneLoad() {
        SceneLoad?.Invoke();
    }
}
