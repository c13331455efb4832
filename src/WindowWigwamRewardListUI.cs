/*
 * Fills the reward list each time it opens: the title of the wigwam given as "Sid", then one icon
 * per material in the treasure of the traveler given as "TSid", each with its description as a
 * tip. Icons go into objectsToClear and are removed on the next opening and on closing.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a wigwam's traveler may bring back: the materials of the traveler's treasure, one icon
/// each with its description as a tip. Opened with "Sid" (the wigwam) and "TSid" (its traveler).
/// </summary>
public class WindowWigwamRewardListUI : Window
{
    [SerializeField] private GameObject rewardListWindow;
    [SerializeField] private GameObject rewardItemPrefab;
    [SerializeField] private TextMeshProUGUI titleLabel;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        // Drops icons left from an earlier opening before new ones are made.
        ClearObjects();
        titleLabel.text = StorageManager.GetSidTitle(int.Parse(contentParams["Sid"].ToString()));

        string treasure = StorageManager.GetSid(int.Parse(contentParams["TSid"].ToString())).treasure;
        TreasureData.treasure_data rewards = ScriptableObjectManager.Instance.GetData<TreasureData>().GetTresure(treasure);
        // A treasure with no data leaves the grid empty; the title and the pop-in still show.
        if (rewards != null)
        {
            foreach (int sid in rewards.sid)
            {
                GameObject item = Instantiate(rewardItemPrefab, grid.transform);
                item.transform.localScale = Vector3.one;
                item.GetComponent<Image>().sprite = SpriteManager.instance.GetSprite(sid);
                item.GetComponent<Image>().preserveAspect = true;
                item.GetComponent<TipCollider>().message = Locale.__e("storage:" + sid + ":description");
                objectsToClear.Add(item);
            }
        }
        iTween.ScaleFrom(rewardListWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        ClearObjects();
        // ScaleFrom animates from zero up to the current scale, so a close partway through would
        // leave the next opening growing only to that smaller size.
        rewardListWindow.transform.localScale = Vector3.one;
    }
}
