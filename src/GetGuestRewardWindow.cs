using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The reward for reaching a number of actions in a friend's world: "madeAct" (the actions made)
/// and "rewardSidCount" (sid to count), one RewardItem each. Taking it adds the reward to the
/// stock.
/// </summary>
public class GetGuestRewardWindow : Window
{
    [SerializeField] private GameObject rewardWindow;
    [SerializeField] private GameObject rewardItemPrefab;
    [SerializeField] private TextMeshProUGUI messageLabel;

    private Dictionary<int, int> reward;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        messageLabel.text = contentParams["madeAct"].ToString();
        reward = (Dictionary<int, int>)contentParams["rewardSidCount"];
        foreach (KeyValuePair<int, int> pair in reward)
        {
            GameObject item = Instantiate(rewardItemPrefab, grid.transform);
            item.transform.localScale = Vector3.one;
            item.GetComponent<RewardItem>().SetData(SpriteManager.instance.GetSprite(pair.Key), "x" + pair.Value);
            objectsToClear.Add(item);
        }
        iTween.ScaleFrom(rewardWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public void TakeReward()
    {
        SoundManager.Instance.PlaySingle("Click");
        Stock.instance.AddAll(reward);
        reward = new Dictionary<int, int>();
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
        rewardWindow.transform.localScale = Vector3.one;
    }
}
