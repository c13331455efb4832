/*
 * Drives one mission row in a Unity quest window. Init reads the mission record, sets up the skip,
 * take and help buttons, the have/need counter and the icon, then subscribes to QuestManager's
 * UnitActionEvent so the counter refreshes after unit actions. IsMissionComplete judges progress:
 * a quest no longer in openQuests counts as finished, and otherwise it copies the live count into
 * have and need. The player's buttons lead to Stock purchases, confirmation windows and
 * QuestManager progress updates. Init must run before any other member, because data stays null
 * until then and most members dereference it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes a mission's identifiers, progress and raw record; CloseSimpleWindow has the window-close
/// handler signature so it can be attached to Window.OnCloseWindow.
/// </summary>
public interface IMissionItem
{
    int GetSid();
    int GetQuestId();
    List<int> GetTargetSid();
    List<int> GetOnMapSid();
    int GetMissionId();
    int GetHave();
    int GetFind();
    DaylicsData.missiondata GetJsonData();
    void CloseSimpleWindow(Window wnd, bool CascadeClose);
}

public class MissionItem : MonoBehaviour, IMissionItem
{
    public GameObject buttonSkip;
    public TextMeshProUGUI buttonSkipPrice;
    public GameObject buttonHelp;
    public GameObject inProgress;
    public GameObject complete;
    
    [SerializeField] private Image backing;
    [SerializeField] private GameObject ButtonTake;

    [Space] [SerializeField] private TextMeshProUGUI buttonSkipLabel;
    [SerializeField] private TextMeshProUGUI buttonHelpLabel;
    [SerializeField] private TextMeshProUGUI buttonTakeLabel;
    public TextMeshProUGUI itemNeedHave;
    public TextMeshProUGUI description;
    public TextMeshProUGUI descriptionButtonDublicate;

    [Space] public Image sprite;
    [SerializeField] private Sprite activeSprite;
    [SerializeField] private Sprite notActiveSprite;

    [SerializeField] private UIFont mainFont;
    [SerializeField] private UIFont storyFont;

    public int questId;
    public int missionId;
    public int skipPrice;
    public int need;
    public int have;
    /// <summary>
    /// Set only from data.find in Init and read through GetFind.
    /// </summary>
    int find;
    public bool isMaterial;
    /// <summary>
    /// Keeps the one enumerator created in Init, which StartCoroutine runs when the mission's
    /// _event is "1".
    /// </summary>
    IEnumerator _takeCoroutine;

    /// <summary>
    /// The mission record taken from QuestsData in Init; null before Init.
    /// </summary>
    DaylicsData.missiondata data;

    public int Sid { get; private set; }

    public int GetSid()
    {
        return Sid;
    }

    public int GetQuestId()
    {
        return questId;
    }

    public List<int> GetTargetSid()
    {
        return data.target;
    }

    public List<int> GetOnMapSid()
    {
        return data.map;
    }

    public int GetMissionId()
    {
        return missionId;
    }


    public int GetHave()
    {
        return have;
    }

    public int GetFind()
    {
        return find;
    }

    public DaylicsData.missiondata GetJsonData()
    {
        return data;
    }


    /// <summary>
    /// Attached by helpStock, so the next window to close triggers the double-help for the first
    /// stored target sid and then detaches itself. It runs once per helpStock call.
    /// </summary>
    public void CloseSimpleWindow(Window wnd, bool CascadeClose)
    {
        Helper.ItemDoubleHelp(StorageManager.GetExistSid(data.target.ToArray()));
        Window.OnCloseWindow -= CloseSimpleWindow;
    }


    /// <summary>
    /// Has a side effect: while the quest is open it overwrites have and need, so the counter text
    /// is current after a call. Example: a stored count of 3 with need 5 sets have=3, need=5 and
    /// returns false.
    /// </summary>
    public bool IsMissionComplete()
    {
        if (!QuestManager.instance.openQuests.ContainsKey(questId.ToString()))
        {
            return true;
        }
        else
        {
            // Indexed by missionId, the mission's ID rather than its position in the list.
            have = QuestManager.instance.openQuests[questId.ToString()].missionAndCount[missionId];
            need = data.need;
            return have >= need;
        }
    }


    public void Init(int qId, int missionNumber)
    {
        // The enumerator is created before anything can start it.
        _takeCoroutine = TakeButtonUpdate();
        questId = qId;
        // missionId and data come from two data sources, both read at the same missionNumber
        // position.
        missionId = QuestManager.instance.GetQuestData().GetQuest(qId).missions[missionNumber].ID;

        data = ScriptableObjectManager.Instance.GetData<QuestsData>()
            .GetQuest(qId).missions[missionNumber];

        skipPrice = data.skip;
        find = data.find;

        // A price of zero or less hides the skip button; the price text is still written below.
        if (skipPrice <= 0)
        {
            buttonSkip.SetActive(false);
        }

        // Only missions whose _event is "1" keep the take button; the rest hide it.
        if (data._event == "1")
        {
            // StartCoroutine runs the first loop iteration at once, so IsMissionComplete has
            // already set have and need before the code below runs.
            StartCoroutine(_takeCoroutine);
            buttonTakeLabel.text = Lang.localeDictionary["flash:1427966073897"];

            // The take button's sprite shows whether stock already holds data.need of the first
            // target at the moment Init runs.
            if (Stock.instance.CheckMaterial(data.target[0], data.need))
            {
                ButtonTake.GetComponent<Image>().sprite = activeSprite;
            }
            else
            {
                ButtonTake.GetComponent<Image>().sprite = notActiveSprite;
            }
        }
        else
        {
            ButtonTake.SetActive(false);
        }

        buttonSkipPrice.text = skipPrice.ToString();

        // A finished mission shows have forced equal to need, so the counter reads need/need.
        if (IsMissionComplete())
        {
            have = need;
            complete.SetActive(true);
            inProgress.SetActive(false);
        }
        else
        {
            complete.SetActive(false);
            inProgress.SetActive(true);
        }

        itemNeedHave.text = have + "/" + need;

        buttonHelpLabel.text = Lang.localeDictionary["flash:1382952380254"];
        description.text = Lang.localeDictionary["quests:" + qId + ":missions:" + missionId + ":description"];

        isMaterial = true;

        //Включаем нужную спрайт-иконку
        int storageSid = 0;
        // Icon source order: targets first, map objects second. For a Plant target the icon is its
        // first non-currency output, and the plant itself only when every output is a currency.
        if (data.target.Count > 0)
        {
            storageSid = StorageManager.GetExistSid(data.target.ToArray());
            int nextSid = 0;
            if (StorageManager.GetSidType(storageSid).Equals("Plant"))
            {
                foreach (var outSid in StorageManager.storagelist.PlantBySid(storageSid).outsid)
                {
                    if (!Stock.IsCurrency(outSid))
                    {
                        nextSid = outSid;
                        break;
                    }
                }

                if (nextSid != 0)
                    sprite.sprite = SpriteManager.instance.GetSprite(nextSid.ToString());
                else
                    sprite.sprite = SpriteManager.instance.GetSprite(storageSid.ToString());
            }
            else
            {
                sprite.sprite = SpriteManager.instance.GetSprite(storageSid.ToString());
            }
        }
        else if (data.map.Count > 0)
        {
            storageSid = StorageManager.GetExistSid(data.map.ToArray());
            Sprite spriteToSet = SpriteManager.instance.GetSprite(storageSid.ToString());
            // With no sprite registered for the map sid, the icon is taken from a scene object
            // named sid plus "(Clone)", if one exists.
            if (spriteToSet == null)
            {
                GameObject g = GameObject.Find(storageSid + "(Clone)");
                if (g != null)
                {
                    spriteToSet =
                        g.GetComponentInChildren<SpriteRenderer>().sprite;
                }
            }

            sprite.sprite = spriteToSet;
        }

        // Fallback for "state" missions whose earlier lookup produced no sprite.
        if (data._event == "state" && sprite.sprite == null && data.target.Count>0) {
            var obj = StorageManager.GetExistSid(data.target.ToArray()).ToString();
            sprite.sprite = SpriteManager.instance.GetSprite(obj);
        }

        // Removed again in UpdateMissionItem once the mission completes, or in OnDestroy.
        QuestManager.instance.UnitActionEvent += UpdateMissionItemFromEvent;
    }

    void UpdateMissionItemFromEvent(string contrl, string _event, string fid)
    {
        UpdateMissionItem();
    }

    /// <summary>
    /// Runs once per frame until the mission completes, showing either help or take. With no
    /// target, _sid stays -1 and only help is shown. When the loop ends the buttons keep their last
    /// state.
    /// </summary>
    IEnumerator TakeButtonUpdate()
    {
        while (!IsMissionComplete())
        {
            int _sid = -1;
            if (data.target.Count >= 1)
            {
                _sid = data.target[0];
            }

            bool _isTake = _sid == -1 ? false : Stock.instance.CheckMaterial(_sid, need);
            buttonHelp.SetActive(!_isTake);
            ButtonTake.SetActive(_isTake);
            yield return null;
        }
    }


    /// <summary>
    /// Gives the same result as GetJsonData.
    /// </summary>
    public DaylicsData.missiondata getJsonData()
    {
        return data;
    }

    /// <summary>
    /// Returns the mission's _event, or an empty string when _event is empty.
    /// </summary>
    public string getEvent()
    {
        string thisEvent = string.Empty;
        if (data._event != string.Empty)
        {
            thisEvent = data._event;
        }

        return thisEvent;
    }

    public string getController()
    {
        return data.controller;
    }

    /// <summary>
    /// The quest window is closed first, then this row is handed to the search module.
    /// </summary>
    public void Help()
    {
        SoundManager.Instance.PlaySingle("Click");
        WindowManager.instance.GetWindow<QuestWindow>().CloseWindow();
        SearchUnit.SearchUnitModule.Instance.HelpSwitcher(this);
    }

    /// <summary>
    /// Adds a TutorialButton when none is present and enables the button for tutorial clicks. The
    /// take button gets the same treatment, but only while it is visible.
    /// </summary>
    public void HelpArrowTip()
    {
        if (buttonHelp.GetComponent<TutorialButton>() == null)
        {
            buttonHelp.AddComponent<TutorialButton>();
        }

        buttonHelp.GetComponent<TutorialButton>().AddArrow(true, true);
        buttonHelp.GetComponent<TutorialButton>().CheckButton();
        buttonHelp.GetComponent<Button>().enabled = true;
        TutorialController.instance.AddTutorialClickToButton(buttonHelp.GetComponent<Button>());

        if (ButtonTake.activeSelf)
        {
            if (ButtonTake.GetComponent<TutorialButton>() == null)
            {
                ButtonTake.AddComponent<TutorialButton>();
            }

            ButtonTake.GetComponent<TutorialButton>().AddArrow(true, true);
            ButtonTake.GetComponent<TutorialButton>().CheckButton();
            ButtonTake.GetComponent<Button>().enabled = true;
            TutorialController.instance.AddTutorialClickToButton(ButtonTake.GetComponent<Button>());
        }
    }

    /// <summary>
    /// With too few gems it opens the purchase flow; otherwise a confirmation window calls
    /// ConfirmedSkip if the player accepts.
    /// </summary>
    public void Skip()
    {
        SoundManager.Instance.PlaySingle("Click");

        if (Stock.instance.GetMaterialCount(Stock.GEMS) < skipPrice)
        {
            WindowManager.instance.helper.OpenSimpleAndPurchaseWindows(Stock.GEMS, WindowPriority.Count);
        }
        else
        {
            WindowManager.instance.helper.OpenConfirmWindow(Stock.GEMS, skipPrice, ConfirmedSkip);
        }
    }

    /// <summary>
    /// Stock is checked again on click, because it may have changed since the coroutine last
    /// updated the buttons.
    /// </summary>
    public void TakeFromStock()
    {
        SoundManager.Instance.PlaySingle("Click");

        if (Stock.instance.CheckMaterial(data.target[0], data.need))
        {
            WindowManager.instance.GetWindow<QuestWindow>().CloseWindow();
            Stock.instance.Take(data.target[0], data.need, null);
            QuestManager.instance.CheckAction("stock", "1", data.target[0].ToString(), 0, data.need);
        }
    }

    /// <summary>
    /// The guard stops a second charge when the quest finished between the click and the
    /// confirmation.
    /// </summary>
    public void ConfirmedSkip()
    {
        if (!QuestManager.instance.openQuests.ContainsKey(questId.ToString()))
        {
            Debug.LogError("Квест который пытаешся скипнуть уже пройден");
            return;
        }

        StatData stat = new StatData { StatType = StatisticType.Action, Controller = "quests", Action = "skip" };
        Stock.instance.Take(Stock.GEMS, skipPrice, stat);

        // 99999 makes the stored count pass the have >= need check. Removing before Add avoids the
        // duplicate-key exception Dictionary.Add throws.
        QuestManager.instance.openQuests[questId.ToString()].missionAndCount[missionId] = 99999;
        QuestManager.instance.questDataDictionary.Remove(questId.ToString());
        QuestManager.instance.questDataDictionary.Add(questId.ToString(), QuestManager.instance.openQuests[questId.ToString()]);
        List<int> _qLst = new List<int>();
        _qLst.Add(questId);
        // Started on QuestManager, so the check's lifetime is tied to the manager and not to this
        // row.
        QuestManager.instance.StartCoroutine(QuestManager.instance.CheckQuestComplete(_qLst, 0));

        // Whether the quest is gone here depends on how far CheckQuestComplete ran before its
        // first yield; in that case the window is closed.
        if (QuestManager.instance.openQuests.ContainsKey(questId.ToString()))
        {
            UpdateMissionItem();
        }
        else
        {
            WindowManager.instance.GetWindow<QuestWindow>().CloseWindow();
        }
    }

    /// <summary>
    /// If any of the first target is in stock, the stock window opens with that item first and
    /// records the amount still missing (need 10, have 4 gives 6). Otherwise a simple window opens
    /// and CloseSimpleWindow waits for a window to close.
    /// </summary>
    public void helpStock()
    {
        int foundSid = data.target[0];
        if (Stock.instance.GetMaterialCount(foundSid) > 0)
        {
            WindowManager.instance.AddWindowToQueue<StockWindow>(WindowPriority.Normal, null);
            StockWindow questwindow = WindowManager.instance.GetWindow<StockWindow>();
            questwindow.ItemToFirstPosition(foundSid);

            QuestManager.instance.needSellFromQuestCount = need - have;
        }
        else
        {
            WindowManager.instance.helper.OpenSimpleWindow(foundSid, WindowPriority.Normal, null, SimpleWindowType.Default);
            Window.OnCloseWindow += CloseSimpleWindow;
        }
    }

    public void helpShip(bool loadToShip)
    {
    }

    /// <summary>
    /// The quest window closes in every case. "state" missions also get territory help, and three
    /// specific quest ids also queue TerritoryHelpWindow.
    /// </summary>
    public void findTerritory()
    {
        WindowManager.instance.GetWindow<QuestWindow>().CloseWindow();
        string thisEvent = string.Empty;
        if (data._event != string.Empty)
        {
            thisEvent = data._event;
        }

        if (thisEvent == "state")
        {
            territoryHelp();
        }

        if (questId == 369 || questId == 760 || questId == 771)
        {
            WindowManager.instance.AddWindowToQueue<TerritoryHelpWindow>(WindowPriority.Normal, null);
        }
    }

    /// <summary>
    /// A first target of 1 gets no territory help.
    /// </summary>
    void territoryHelp()
    {
        if (data.target.Count > 0)
        {
            string zoneID = data.target[0].ToString();
            if (zoneID != "1")
            {
                Helper.TerritoryHelp();
            }
        }

    }

    /// <summary>
    /// Passes the first target as a zone id; does nothing when there are no targets.
    /// </summary>
    public void zoneHelp()
    {
        if (data.target.Count > 0)
        {
            Helper.ZoneHelp(data.target[0].ToString());
        }
    }

    /// <summary>
    /// After completion it detaches from UnitActionEvent, so later unit actions stop refreshing
    /// this row.
    /// </summary>
    private void UpdateMissionItem()
    {
        if (IsMissionComplete())
        {
            have = need;
            complete.SetActive(true);
            inProgress.SetActive(false);
            QuestManager.instance.UnitActionEvent -= UpdateMissionItemFromEvent;
        }

        itemNeedHave.text = have + "/" + need;
    }

    /// <summary>
    /// Guards against QuestManager.instance being null during teardown.
    /// </summary>
    void OnDestroy()
    {
        if (QuestManager.instance != null)
        {
            QuestManager.instance.UnitActionEvent -= UpdateMissionItemFromEvent;
        }

    }
}
