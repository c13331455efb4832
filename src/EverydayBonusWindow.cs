using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The daily login bonus: the five days of the streak (Data/EverydayBonus: a sid and count per
/// day), days already taken marked, today's highlighted. Opened with "DayNumber" (1 to 5). Taking
/// adds today's reward to the stock and moves the streak on to tomorrow.
/// </summary>
public class EverydayBonusWindow : Window
{
    [SerializeField] private GameObject bonusWindow;
    [SerializeField] private RewardItem[] dayItems;
    [SerializeField] private GameObject[] takenMarks;
    [SerializeField] private GameObject[] todayShines;

    private int dayNumber;
    private Dictionary<int, int> todayReward;

    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        dayNumber = (int)contentParams[SaveManagerNamespace.PrefsTypes.DayNumber.ToString()];
        JsonData days = JsonMapper.ToObject(Resources.Load<TextAsset>("Data/EverydayBonus").text)["days"];
        for (int i = 0; i < dayItems.Length && i < days.Count; i++)
        {
            int sid = int.Parse(days[i]["sid"].ToString());
            int count = int.Parse(days[i]["count"].ToString());
            dayItems[i].SetData(SpriteManager.instance.GetSprite(sid), "x" + count);
            takenMarks[i].SetActive(i + 1 < dayNumber);
            todayShines[i].SetActive(i + 1 == dayNumber);
            if (i + 1 == dayNumber)
            {
                todayReward = new Dictionary<int, int> { { sid, count } };
            }
        }
        iTween.ScaleFrom(bonusWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public void TakeReward()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (todayReward != null)
        {
            Stock.instance.AddAll(todayReward);
            todayReward = null;
            EverydayBonusManager.instance.SetNewPrefs();
        }
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        bonusWindow.transform.localScale = Vector3.one;
    }
}
