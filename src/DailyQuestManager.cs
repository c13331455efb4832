/*
 * Tracks daily quest progress for stages 1 to 3 and pays out rewards. LoadQuests restores the
 * stage and a map of quest id to progress from prefs, or calls GenerateQuests to pick random
 * missions that fit the user's level when the stage is new or the saved time checkpoint has
 * passed. CheckAction is fed game events: matching missions advance and grant their own bonuses
 * when they reach their need. Once the count of finished quests equals MissionCount, StageComplete
 * grants the stage bonus, queues a reward window and moves to the next stage. LoadQuests must run
 * before CheckAction, because dailyQuests starts null. Progress and stage are written back to
 * prefs when the app pauses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class DailyQuestManager : MonoBehaviour {

    public event Action OnDailyComplete;

    private static DailyQuestManager _instance;
    /// <summary>
    /// The first access searches the scene and caches the result; if no instance exists the field
    /// stays null and the search repeats on the next access.
    /// </summary>
    public static DailyQuestManager instance
    {
        get
        {
            if (_instance == null)
            {

                _instance = GameObject.FindObjectOfType<DailyQuestManager>();

            }
            return _instance;
        }
    }

	private DaylicsData daylicsdata = null;

	/// <summary>
	/// Progress is clamped to the mission's need once it is reached, so a value equal to need marks
	/// a finished quest.
	/// </summary>
	private Dictionary<int,int> dailyQuests = null;			// quest ids and progress

	/// <summary>
	/// 0 means no active quests, which GenerateQuests also sets when too few missions fit the
	/// user's level.
	/// </summary>
	public int stage = 0;
	public const string DAILY_SENDER = "DailySender";


	/// <summary>
	/// fId goes through int.Parse, so it must be numeric whenever a mission matches the controller
	/// and event. Example: need 5, progress 3, count 4 gives 7, which is clamped to 5 and grants
	/// the mission bonus once; later calls skip the mission because its progress is no longer below
	/// need.
	/// </summary>
	public void CheckAction( string controller, string _event, string fId, int count = 1) {


		if (daylicsdata == null) {

			daylicsdata = ScriptableObjectManager.Instance.GetData <DaylicsData>();
		}


		if (stage > 0 && stage < 4 && daylicsdata != null) {


			DaylicsData.stageday StageDays = daylicsdata.GetStage (stage);

			// The loop enumerates a copy, so the writes to dailyQuests below never touch the
			// collection being enumerated.
			Dictionary<int, int> temp_QuestIDs = new Dictionary<int, int> (dailyQuests);
		
			foreach (int q_num in temp_QuestIDs.Keys) {

				if (StageDays.GetMission (q_num).controller.Equals (controller) && StageDays.GetMission (q_num)._event.Equals (_event)) {

					for (int f = 0; f < StageDays.GetMission (q_num).target.Count; f++) {
					
						if (StageDays.GetMission (q_num).target [f] == int.Parse (fId)) {

							if (dailyQuests [q_num] < StageDays.GetMission (q_num).need) {

								dailyQuests [q_num] += count;	// add count

								// check what task is ok
								if ( dailyQuests [q_num] >= StageDays.GetMission (q_num).need ) {

									dailyQuests [q_num] = StageDays.GetMission (q_num).need;

									Dictionary<int,int> idCountDic = new Dictionary<int, int>(); 

									// bonussid and bonuscount are paired by index; a repeated id
									// in bonussid would make Add throw.
									for (int i = 0; i < StageDays.GetMission(q_num).bonussid.Count; i++) {
										idCountDic.Add (StageDays.GetMission (q_num).bonussid [i], StageDays.GetMission (q_num).bonuscount [i]);
									}

									Stock.instance.AddAll (idCountDic);								
								}	
							}
						}
					}
				}
			}

			// Counts finished quests across every tracked mission, including ones this call did
			// not touch.
			int done_count = 0;
			foreach (int q_num in dailyQuests.Keys) {

				if (dailyQuests [q_num] >= StageDays.GetMission (q_num).need) {
					done_count++;
				}
			}
				
			if ( done_count == MissionCount ) {
				StageComplete();
			}
		}
	}




	/// <summary>
	/// The bonus is read for the current stage before stage is incremented. Saved progress is
	/// cleared and the reward window is queued with the same bonus dictionary that Stock then
	/// receives.
	/// </summary>
	private void StageComplete() {

		Dictionary <int,int> holder = new Dictionary<int, int> ();

		for (int i = 0; i < daylicsdata.GetStage ( stage ).bonussid.Count; i++) {
		
			holder.Add (daylicsdata.GetStage ( stage ).bonussid [i], daylicsdata.GetStage ( stage ).bonuscount [i]);
		}

		SaveManagerNamespace.PrefsManager.SetObj (SaveManagerNamespace.PrefsTypes.DailyQuests, string.Empty);

		Hashtable data = new Hashtable ();
		data.Add("id","dailyQuest");
		data.Add("bonuses", holder);
		WindowManager.instance.AddWindowToQueue<QuestRewardWindow> (WindowPriority.Low, data);

		stage++;
		// Past MaxStage no new quests are drawn, so dailyQuests keeps the finished entries of the
		// last stage.
		if ( stage <= daylicsdata.MaxStage() ) { // no quests after 3 stage ;
			GenerateQuests ();
		}
		Stock.instance.AddAll(holder);

	}

	/// <summary>
	/// Unlike LoadQuests it sets neither daylicsdata nor dailyQuests, so both must already exist
	/// when the saved stage is 0.
	/// </summary>
	public void ReGenereateQuests() {
		
		stage = (int)SaveManagerNamespace.PrefsManager.GetObj (SaveManagerNamespace.PrefsTypes.DailyQuestStage);

		int timeCheckpoint = (int)SaveManagerNamespace.PrefsManager.GetObj (SaveManagerNamespace.PrefsTypes.TimeCheckpoint);
		if (stage == 0) {
			stage++;
			GenerateQuests ();
		}
	}

	public void LoadQuests() {

		// Nothing is loaded in a friend's world, so dailyQuests keeps its earlier value there.
		if (WorldManager.instance.worldState != WorldState.FRIEND_WORLD) {

			dailyQuests = new Dictionary<int, int> ();

			stage = (int)SaveManagerNamespace.PrefsManager.GetObj (SaveManagerNamespace.PrefsTypes.DailyQuestStage);
			int timeCheckpoint = (int)SaveManagerNamespace.PrefsManager.GetObj (SaveManagerNamespace.PrefsTypes.TimeCheckpoint);

			daylicsdata = ScriptableObjectManager.Instance.GetData <DaylicsData>();

			if (stage == 0) {
				stage++;
				GenerateQuests ();
			} else
			if (UnixTime.instance.GetNowTime() > timeCheckpoint) {


				stage = 1;
				GenerateQuests ();

			}  else if(stage <= daylicsdata.MaxStage()) {

				string quests = SaveManagerNamespace.PrefsManager.GetObj (SaveManagerNamespace.PrefsTypes.DailyQuests).ToString();

				dailyQuests = new Dictionary<int, int> ();
			
				// If the result is not a string-keyed dictionary, the as cast yields null and
				// dailyQuests stays empty. Example: {"12":3,"40":0} loads as {12:3, 40:0}.
				var dailyQuestDictionary = Json.Deserialize(quests) as Dictionary<string, object>;
				if ( dailyQuestDictionary != null ) {
				
					foreach (var item in dailyQuestDictionary) {
					
						dailyQuests.Add (int.Parse(item.Key), int.Parse(item.Value.ToString()));
					}
				}
			}
		}
	}

	/// <summary>
	/// Keeps the stage's missions whose level range contains userLevel, then draws MissionCount
	/// distinct ids, removing each pick from the pool. Example: pool [5,8,9,11]; index 1 adds 8
	/// with progress 0 and leaves [5,9,11].
	/// </summary>
	public void GenerateQuests() {

		int questCount = MissionCount;

		List <int> allQuests = new List <int>();

		DaylicsData.missiondata [] temp = daylicsdata.GetStage (stage).GetAllMission ();

		for (int i = 0; i < temp.Length; i++) {
		
			if (temp [i].levelStart <= User.instance.userLevel && temp [i].levelFinish >= User.instance.userLevel) {
				allQuests.Add (temp [i].ID);
			}
		}

		// clear current quests
		dailyQuests.Clear ();

		// Fewer than 3 eligible missions turns daily quests off by setting stage to 0, which
		// CheckAction and NeedInstantiateSender treat as inactive.
		if ( allQuests.Count >= 3 ) {

			for (int i = 0; i < questCount; i++) {
			
				int randomFid = UnityEngine.Random.Range (0, allQuests.Count);

				dailyQuests.Add (allQuests [randomFid], 0);

				allQuests.Remove (allQuests [randomFid]);
			}

		} else {
			PaiLogger.AddLog ("No Dayli quests " + allQuests.Count);
			stage = 0;
		}
	}

	public void CreateSender(GameObject parent) {
		
		// .. check is instantiate sender
		if (!CheckSenderCondition ()) {
			return;
		}

		GameObject sender = GameObject.Instantiate (PrefabsManager.instance.GetUnit (DAILY_SENDER), Vector2.zero, Quaternion.identity);

		Replace ourSenderReplace = parent.GetComponent<Replace> ();

		Unit unitScript = sender.GetComponentInChildren<Unit> ();
		Replace anotherReplace = sender.GetComponentInChildren<Replace> ();

		anotherReplace.fromShop = false;
		anotherReplace.unitIsland = ourSenderReplace.unitIsland;


		// The sender goes next to the parent's far corner: a parent at (4,6) with size (2,3) puts
		// it at (5,9).
		anotherReplace.positionInGrid = new Vector2 (ourSenderReplace.positionInGrid.x + ourSenderReplace.GetComponent<Unit>().GetSize().x - 1, ourSenderReplace.positionInGrid.y  + ourSenderReplace.GetComponent<Unit>().GetSize().y);


		sender.transform.parent = ourSenderReplace.unitIsland.transform;
		sender.transform.localPosition = Island.ConvertToUnityDimention (sender.GetComponentInChildren<Replace> ().positionInGrid);

		// Each renderer keeps its offset from the first renderer's order, added to the depth of
		// the sender's cell. Example: orders 10 and 12 with depth 50 become 50 and 52.
		SpriteRenderer[] renderers = sender.GetComponentsInChildren<SpriteRenderer>(true);

		int current_depth = renderers [0].sortingOrder;
		int new_depth = 0;

		foreach (SpriteRenderer render in renderers) {

			int depth_diff = render.sortingOrder - current_depth;

			new_depth = Replace.CalculateUnitDepth (sender.GetComponentInChildren<Replace> ().positionInGrid, sender.GetComponentInChildren<Unit> ());

			render.sortingOrder = new_depth + depth_diff;

		}
	}

	/// <summary>
	/// The sender is never created in the tutorial; elsewhere only while stage is above 0.
	/// </summary>
	private bool CheckSenderCondition() {

		if (WorldManager.instance.worldState == WorldState.TUTORIAL) {
			return false;
		}

		return NeedInstantiateSender ();
	}


	public void OpenDailyWindow() {
		
		if ( Stage == 4 || Stage <= daylicsdata.MaxStage()) {
			WindowManager.instance.AddWindowToQueue<DailyQuestWindow> (WindowPriority.Normal, null);
		}
	}

	void OnApplicationPause(bool pauseStatus) 
	{
		if ( pauseStatus ) 
		{
			// save progress any ways
			string objectsText = Json.Serialize( dailyQuests );

			SaveManagerNamespace.PrefsManager.SetObj (SaveManagerNamespace.PrefsTypes.DailyQuests, objectsText);
			SaveManagerNamespace.PrefsManager.SetObj (SaveManagerNamespace.PrefsTypes.DailyQuestStage, stage);
		}
	}




	/// <summary>
	/// Builds a fresh dictionary on each read, with the same index pairing as StageComplete.
	/// </summary>
	public Dictionary <int,int> StageBonus {
		get {
			Dictionary <int,int> temp = new Dictionary<int, int> ();

			for (int i = 0; i < daylicsdata.GetStage ( stage ).bonussid.Count; i++) {

				temp.Add (daylicsdata.GetStage ( stage ).bonussid [i], daylicsdata.GetStage ( stage ).bonuscount [i]);
			}
			return temp;
		}
	}

	/// <summary>
	/// Returns the key at position itemNum in enumeration order, or 0 when itemNum is negative or
	/// past the last quest.
	/// </summary>
	public int GetQuestIdByNumber(int itemNum) {

		int counter = 0;
		int result = 0;

		foreach (int id in dailyQuests.Keys ) {

			if ( itemNum == counter ) {
			
				result = id; // itemNum 0 - 2
				break;	
			}
			counter++;
		}

		return result;
	}

	public DaylicsData.missiondata GetQuestItem(int qId) {
		return daylicsdata.GetStage (stage).GetMission (qId);
	}

	public int GetQuestProgress(int qId) {
		// An id that is not among the current quests throws KeyNotFoundException.
		return dailyQuests [qId];
	}



	/// <summary>
	/// The number of quests per stage comes from MaxStage() of the data.
	/// </summary>
	public int MissionCount {
		get {
			return daylicsdata.MaxStage ();
		}
	}

	public int Stage {
		get {
			return stage;
		}
	}

	public bool NeedInstantiateSender() {
		
		if ( stage > 0) {
			return true;
		}
		return false;
	}
}
