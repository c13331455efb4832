using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// One achievement in the achievement window: title, stage, progress toward the stage's need, and
/// the take-reward button while a reward is ready.
/// </summary>
public class AchivementItem : MonoBehaviour
{
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI stageLabel;
    public TextMeshProUGUI progressLabel;
    public GameObject rewardButton;

    public bool isGetReward;

    int id;

    public void Initialization(int id, AchivementItemData data)
    {
        this.id = id;
        isGetReward = AchivementManager.instance.IsRewardReady(id);
        titleLabel.text = Locale.__e("ach:" + id + ":title");
        stageLabel.text = Mathf.Min(data.stage + 1, AchivementManager.MAX_STAGE) + "/" + AchivementManager.MAX_STAGE;
        if (data.stage < AchivementManager.MAX_STAGE)
            progressLabel.text = data.count + "/" + DataUtility.achData.achs[id].GetMission(data.stage).need;
        else
            progressLabel.text = data.count.ToString();
        rewardButton.SetActive(isGetReward);
    }

    /// <summary>
    /// The reward button's target.
    /// </summary>
    public void TakeReward()
    {
        Dictionary<int, int> bonus = AchivementManager.instance.TakeReward(id);
        if (bonus.Count > 0)
            Initialization(id, AchivementManager.instance.achivements[id]);
    }
}
