/*
 * Shows a finished quest's rewards: it plays a sound, builds one reward item per bonus entry,
 * loads the quest character's portrait and resizes the panel by the reward count. OpenWindow calls
 * Initialization with the hashtable's "id" and "bonuses" and replays the scale tween from its
 * start. CloseWindow stops effects, spawns a treasure drop from the stored reward dictionary,
 * unloads the portrait and destroys the reward items. It then runs makeFly, which sends a
 * collected item flying for each entry in levelUps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestRewardWindow : Window
{
    public GameObject collectedItem;
    public GameObject rewardItem;
    public GameObject rewardGrid;
    public UI2DSprite characterSprite;
    private Sprite loadedSprite;
    public GameObject questWindow;
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI questNameLabel;
    public TextMeshProUGUI goodLabel;
    public GameObject windowGO;
    [SerializeField]
    private GameObject thanksLabel;

    private int character;

    private List<LevelUpItem> levelUps;

    /// <summary>
    /// A copy of the bonuses made in Initialization, so it is still there for the treasure drop in
    /// CloseWindow.
    /// </summary>
    private Dictionary<int, int> reward;
    /// <summary>
    /// The reward sids whose material type is MTYPE_sceneItem (6).
    /// </summary>
    private List<int> sceneReward;
    private const int MTYPE_sceneItem = 6;

    public void Initialization(string qId, Dictionary<int, int> bonuses)
    {
        SoundManager.Instance.PlaySingle("QuestDone");
        reward = new Dictionary<int, int>(bonuses);
        sceneReward = CheckIfContaintsSceneBonusAndGet(reward);
        titleLabel.text = Lang.localeDictionary["flash:1447939811359"];
        goodLabel.text = Lang.localeDictionary["flash:1382952380298"];

        // The daily quests' stage reward comes with the id "dailyQuest", which names no quest.
        int questId;
        // A non-numeric id such as "dailyQuest" gets a newly built quest_data instead of a lookup.
        // The title is still looked up with the raw id string.
        QuestsData.quest_data quest = int.TryParse(qId, out questId) ? ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(questId) : new QuestsData.quest_data();
            character = quest.character;
            questNameLabel.text = Locale.__e("quests:" + qId + ":title");

        // Установка начала пути к спрайту в ресурсах
        if (character == 1)
        {
            // Ids 1 to 7 load a matching portrait from Resources. Any other character value loads
            // the boy portrait. loadedSprite is kept so CloseWindow can unload it.
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/octopus_jonhy");
        }
        else if (character == 2)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/octopus");
        }
        else if (character == 3)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/girl");
        }
        else if (character == 4)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/snail");
        }
        else if (character == 5)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/crab");
        }
        else if (character == 6)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/squid");
        }
        else if (character == 7)
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/turtle");
        }
        else
        {
            loadedSprite = Resources.Load<Sprite>("BigSprites/Quest/boy");
        }

        characterSprite.sprite2D = loadedSprite;

        // Добавление наград на окно
        levelUps = new List<LevelUpItem>(bonuses.Count);
        int i = 0;
        // Each bonus key is a sid: it selects the icon sprite and the tooltip's storage
        // description. The value is shown as the amount.
        foreach (var item in bonuses)
        {
            GameObject go = Instantiate(rewardItem, rewardGrid.transform);
            go.GetComponent<RectTransform>().localScale = Vector2.one;
            go.GetComponent<RewardItem>().SetData(SpriteManager.instance.GetSprite(item.Key.ToString()), item.Value.ToString());
            go.GetComponent<TipCollider>().message = Locale.__e("storage:" + item.Key + ":description", null);
            objectsToClear.Add(go);

            i++;
        }

        // Корректируем высоту окна
        switch (i)
        {
            // With no rewards the thanks label is shown and the panel keeps its size. One, two,
            // three, or four or more rewards give widths of 420, 450, 480 and 540, all 310 high.
            case 0:
                // Showing Thanks label
                thanksLabel.SetActive(true);
                break;
            case 1:
                questWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 310);
                break;
            case 2:
                questWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(450, 310);
                break;
            case 3:
                questWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(480, 310);
                break;
            default:
                questWindow.GetComponent<RectTransform>().sizeDelta = new Vector2(540, 310);
                break;
        }
    }

    private List<int> CheckIfContaintsSceneBonusAndGet(Dictionary<int, int> dict)
    {
        List<int> sceneItems = new List<int>();
        foreach (var item in dict)
        {
            // Each reward sid is looked up in the materials data, and only material type 6 is
            // kept.
            if (DataUtility.materials.FindBySid(item.Key).materialtype == MTYPE_sceneItem)
            {
                sceneItems.Add(item.Key);
            }
        }
        return sceneItems;
    }

    public override void OpenWindow(int id, System.Collections.Hashtable contentParams)
    {
        base.OpenWindow(id, contentParams);
        Initialization(contentParams["id"] as string, contentParams["bonuses"] as Dictionary<int, int>);

        // Анимация появления окна
        windowGO.GetComponent<TweenScale>().ResetToBeginning();
        windowGO.GetComponent<TweenScale>().PlayForward();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        ParticleManager.instance.StopVisualEffects();

        // The treasure spawns at the panel's position from the stored reward copy, before the
        // panel's items are cleared and the window closes.
        UITreasure treasure = UITreasure.CreateSpawner(questWindow.transform.position);
        treasure.GenerateTreasure<UIDropItem>(reward);

        Resources.UnloadAsset(loadedSprite);
        
        if (this.transform.localScale.x < 1)
        {
            this.transform.localScale = Vector3.one;
        }

        // The scale is reset first so a close during the opening tween leaves the window full size
        // for the next open.
        ClearObjects();
        base.CloseWindow(CascadeClose);

        makeFly();
    }

    private void makeFly()
    {
        if (levelUps != null)
        {
            foreach (LevelUpItem levelUpItem in levelUps)
            {
                // Each level-up item becomes a child of the object named "MainPanel", starts at
                // double scale and shrinks to normal over 3 seconds.
                GameObject go = NGUITools.AddChild(GameObject.Find("MainPanel"), collectedItem);
                go.GetComponent<CollectedItem>().sid = levelUpItem.sid;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(2f, 2f, 1f);
                iTween.ScaleTo(go, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 3f));
                try
                {
                    // If Fly throws, that one object is destroyed and the error is logged, and the
                    // loop goes on with the rest.
                    go.GetComponent<CollectedItem>().Fly();
                }
                catch (Exception e)
                {
                    Destroy(go);
                    Debug.LogError("(catch)QuestRewardWindow.makeFly: " + e.Message);
                }
            }
        }
    }
}
