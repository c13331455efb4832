using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily quests of the current stage: one row per quest with its target's picture and name and
/// progress/need, then the stage's reward. Past the last stage only the message that all are
/// done is shown.
/// </summary>
public class DailyQuestWindow : Window
{
    [SerializeField] private GameObject dailyWindow;
    [SerializeField] private GameObject questItemPrefab;
    [SerializeField] private GameObject bonusGrid;
    [SerializeField] private GameObject bonusItemPrefab;
    [SerializeField] private TextMeshProUGUI stageLabel;
    [SerializeField] private GameObject allDoneLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        // Rows from an earlier opening are removed before new ones are built, so they never pile
        // up.
        ClearObjects();
        DailyQuestManager manager = DailyQuestManager.instance;
        // Stage counts from 1. With MissionCount 3, stages 1 to 3 show quests, while 0 or 4 show
        // only the all-done label.
        bool stageActive = manager.Stage > 0 && manager.Stage <= manager.MissionCount;
        allDoneLabel.SetActive(!stageActive);
        stageLabel.text = stageActive ? manager.Stage + "/" + manager.MissionCount : string.Empty;
        if (stageActive)
        {
            for (int i = 0; i < manager.MissionCount; i++)
            {
                int questId = manager.GetQuestIdByNumber(i);
                DaylicsData.missiondata quest = manager.GetQuestItem(questId);
                // Only the first target of a quest is shown.
                int target = quest.target[0];
                GameObject row = Instantiate(questItemPrefab, grid.transform);
                row.transform.localScale = Vector3.one;
                // Takes the row's first Image, so the picture must come first among the prefab's
                // Images.
                row.GetComponentInChildren<Image>().sprite = SpriteManager.instance.GetSprite(target);
                // labels[0] is the name and labels[1] the progress, so the prefab's label order
                // matters.
                TextMeshProUGUI[] labels = row.GetComponentsInChildren<TextMeshProUGUI>();
                labels[0].text = StorageManager.GetSidTitle(target);
                // Progress is capped at the need: 7 done of 5 shows "5/5".
                labels[1].text = Mathf.Min(manager.GetQuestProgress(questId), quest.need) + "/" + quest.need;
                // Tracked so that ClearObjects removes it on close or reopen.
                objectsToClear.Add(row);
            }
            foreach (KeyValuePair<int, int> bonus in manager.StageBonus)
            {
                GameObject item = Instantiate(bonusItemPrefab, bonusGrid.transform);
                item.transform.localScale = Vector3.one;
                item.GetComponent<RewardItem>().SetData(SpriteManager.instance.GetSprite(bonus.Key), "x" + bonus.Value);
                objectsToClear.Add(item);
            }
        }
        // Pops in from zero scale over half a second. CloseWindow puts the scale back to one, so
        // the next pop-in always ends at full size.
        iTween.ScaleFrom(dailyWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
        dailyWindow.transform.localScale = Vector3.one;
    }
}
