using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The rewards for actions in a friend's world: "dict" (order to guest sid) gives the thresholds in
/// order, each a RewardItem with its reward and "made/needed"; "madeAct" is the actions made so
/// far. Reached thresholds are marked done.
/// </summary>
public class GuestActionRewardWindow : Window
{
    [SerializeField] private GameObject rewardItemPrefab;
    [SerializeField] private TextMeshProUGUI madeLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        ClearObjects();
        int madeActions = (int)contentParams["madeAct"];
        madeLabel.text = madeActions.ToString();
        SortedList<int, int> orderAndSid = (SortedList<int, int>)contentParams["dict"];
        foreach (KeyValuePair<int, int> pair in orderAndSid)
        {
            StorageList.GuestData guest = StorageManager.storagelist.GetGuest(pair.Value);
            GameObject item = Instantiate(rewardItemPrefab, grid.transform);
            item.transform.localScale = Vector3.one;
            string progress = Mathf.Min(madeActions, guest._actionsCount) + "/" + guest._actionsCount;
            item.GetComponent<RewardItem>().SetData(SpriteManager.instance.GetSprite(guest._rewardSid[0]),
                "x" + guest._rewardCount[0] + "  " + progress);
            // A reached threshold is shown done: its item greyed.
            if (madeActions >= guest._actionsCount)
            {
                item.GetComponent<RewardItem>().Icon.color = Color.grey;
            }
            objectsToClear.Add(item);
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }
}
