using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Leads a new player through the first steps. LoadManager adds it (phase 1) when the save asks for
/// the tutorial. The steps are read from Data/TutorialSteps: each is finished either by the OK of a
/// dialog ("bonus": true) or by a click on the button the tutorial points at ("bonus": false); a
/// report of the other kind does not move it on. A step may name the unit (its replace id,
/// "target") whose cell the next placed copy goes to, and the quest ("quest") whose window it opens
/// once the quest is open: the window points at its button itself (a dialog's OK is pointed at
/// here). After the last step the player leaves the tutorial: the save is written and
/// TutorialComplete is raised.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;

    public static event Action TutorialComplete;

    // 1-based; the step now expected
    public int tutoPhase;

    private class Step
    {
        public bool bonus;
        public int target = -1;
        public string quest;
    }

    private readonly List<Step> steps = new List<Step>();

    /// <summary>
    /// The unit named by the step now expected, if it names one that stands in the world.
    /// </summary>
    public GameObject NextReplaceTarget
    {
        get
        {
            Step step = CurrentStep;
            if (step == null || step.target < 0)
                return null;
            foreach (Replace replace in FindObjectsOfType<Replace>())
            {
                if (replace.id == step.target)
                    return replace.gameObject;
            }
            return null;
        }
    }

    private Step CurrentStep
    {
        get { return tutoPhase >= 1 && tutoPhase <= steps.Count ? steps[tutoPhase - 1] : null; }
    }

    private void Awake()
    {
        instance = this;
        TextAsset asset = Resources.Load<TextAsset>("Data/TutorialSteps");
        JsonData data = JsonMapper.ToObject(asset.text)["steps"];
        for (int i = 0; i < data.Count; i++)
        {
            Step step = new Step { bonus = (bool)data[i]["bonus"] };
            if (data[i].Keys.Contains("target"))
                step.target = (int)data[i]["target"];
            if (data[i].Keys.Contains("quest"))
                step.quest = data[i]["quest"].ToString();
            steps.Add(step);
        }
    }

    private void Start()
    {
        if (TutorialCameraMask.Instance != null)
            TutorialCameraMask.Instance.StartFadeOut();
        Window.OnOpenWindow += PointAtDialog;
        OpenStepQuest();
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
        Window.OnOpenWindow -= PointAtDialog;
    }

    private void OpenStepQuest()
    {
        Step step = CurrentStep;
        if (step != null && step.quest != null)
            StartCoroutine(OpenQuestWindow(step.quest));
    }

    private IEnumerator OpenQuestWindow(string quest)
    {
        while (!QuestManager.instance.openQuests.ContainsKey(quest))
            yield return null;
        WindowManager.instance.AddWindowToQueue<QuestWindow>(WindowPriority.Normal, new Hashtable { { "questId", quest } });
    }

    private void PointAtDialog(Window window)
    {
        QuestDialogWindow dialog = window as QuestDialogWindow;
        if (dialog != null)
            dialog.Help();
    }

    /// <summary>
    /// A tutorial click: isBonus for the OK of a dialog, false for a pointed button.
    /// </summary>
    public void TutorialUnitClick(bool isBonus)
    {
        Step step = CurrentStep;
        if (step == null || step.bonus != isBonus)
            return;
        tutoPhase++;
        if (tutoPhase > steps.Count)
            Complete();
        else
            OpenStepQuest();
    }

    /// <summary>
    /// The button's next click counts as the tutorial click (through its TutorialButton when it has
    /// one, which also takes its arrow away); later clicks are its own.
    /// </summary>
    public void AddTutorialClickToButton(Button button)
    {
        bool reported = false;
        button.onClick.AddListener(() =>
        {
            if (reported)
                return;
            reported = true;
            TutorialButton tutorialButton = button.GetComponent<TutorialButton>();
            if (tutorialButton != null)
                tutorialButton.TutorialButtonClicked();
            else
                TutorialUnitClick(false);
        });
    }

    private void Complete()
    {
        UserController.instance.isTutorial = false;
        WorldManager.instance.worldState = WorldState.MAIN_WORLD;
        if (TutorialCameraMask.Instance != null)
            TutorialCameraMask.Instance.DeleteBlackMask();
        if (SaveManager.instance != null)
            SaveManager.instance.SaveUserData();
        Action handler = TutorialComplete;
        if (handler != null)
            handler();
        Destroy(gameObject);
    }
}
