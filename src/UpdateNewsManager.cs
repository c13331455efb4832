using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SaveManagerNamespace;

/// <summary>
/// Finds the quests that an update of the game data brought: the quest ids known on the last run
/// are kept in the NewUpdateQ pref; a quest that was not among them is news, and the newest such
/// quest is handed to QuestManager to be shown as new. The first run only records the ids.
/// </summary>
public class UpdateNewsManager
{
    private static UpdateNewsManager _instance;

    public static UpdateNewsManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new UpdateNewsManager();
            return _instance;
        }
    }

    public void CheckUpdatesInQuests()
    {
        QuestsData questsData = ScriptableObjectManager.Instance.GetData<QuestsData>();
        if (questsData == null)
            return;
        List<int> allIds = questsData.GetAllquest().Select(quest => quest.ID).ToList();

        string stored = PrefsManager.GetObj(PrefsTypes.NewUpdateQ).ToString();
        PrefsManager.SetObj(PrefsTypes.NewUpdateQ, JsonConvert.SerializeObject(allIds));
        if (stored == string.Empty)
            return;

        HashSet<int> knownIds = new HashSet<int>(JsonConvert.DeserializeObject<List<int>>(stored));
        List<int> newIds = allIds.Where(id => !knownIds.Contains(id)).ToList();
        if (newIds.Count > 0)
            QuestManager.instance.NewUpdateQuestComing(newIds.Max().ToString());
    }
}
