// The progress windows of scene "4" as their prefabs hold them: a dialog quest's lines (three phrase
// cases, each with its character, text and tweens, the OK button that calls NextButton), the daily
// quests, a collection, the calendar and the totem; the HUD's buttons for them, the daily quest
// manager and the calendar's controller; the tutorial's arrow. Art is blank. Buttons a prefab wires to
// its window (Click, Next, NextButton, CloseWithSound) are the host's `send`.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        // The HUD's collection, calendar and daily quest buttons, the daily quest manager, the
        // calendar's controller and the particle manager.
        static void ProgressHud(Transform canvas)
        {
            Transform top = canvas.Find("TopPanel");
            var buttons = top.GetComponent<ButtonManager>();
            Add<Button>(Ui("CollectionButton", top).gameObject).onClick.AddListener(buttons.OpenCollectionWindow);
            Add<Button>(Ui("CalendarButton", top).gameObject).onClick.AddListener(buttons.OpenCalendar);
            Add<Button>(Ui("DailyQuestsButton", top).gameObject).onClick.AddListener(Add<DailyQuestManager>(new GameObject("DailyQuestManager")).OpenDailyWindow);
            Add<CalendarWindowController>(new GameObject("CalendarWindowController"));
            // The quest reward window stops the particle manager's effects on close; a blank effect per ParticleType.
            Add<ParticleManager>(new GameObject("ParticleManager"), "particlesPrefabs", Enum.GetNames(typeof(ParticleType)).Select(name =>
            {
                GameObject effect = PlayerLoop.CreatePrefab(name);
                effect.AddComponent<ParticleSystem>();
                return effect;
            }).ToList());
        }

        static void ProgressPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            // The tutorial's arrow (TutorialButton's UIArrowNew); the recipe panel's produce button is a Button,
            // which the panel's tutorial help reports a tap of.
            GameObject arrow = UiPrefab("UIArrowNew");
            Add<UITip>(arrow, "arrow", Ui("Arrow", arrow.transform), "label", Label(arrow.transform, "Text"));
            UnityEngine.Object.FindObjectOfType<PrefabsManager>().UIArrowNew = arrow;
            Add<Button>(prefabs[typeof(ProductionWindow)].transform.Find("Recipe/Produce").gameObject);
            // The quest tips' arrow (ArrowUITip with its picture and text) at a new quest's story icon, an NGUI widget too.
            GameObject questArrow = PlayerLoop.CreatePrefab("ArrowQuest");
            Add<UISprite>(questArrow);
            Add<ArrowUITip>(questArrow, "arrow", Scenes.Child(questArrow, "Arrow").transform, "label", Add<UILabel>(Scenes.Child(questArrow, "Text")));
            UnityEngine.Object.FindObjectOfType<TipsController>().ArrowQuestPrefab = questArrow;
            Add<UIWidget>((GameObject)typeof(QuestsPresenter).GetField("StoryScrollItemPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(UnityEngine.Object.FindObjectOfType<QuestsPresenter>()));

            Transform dialog = prefabs[typeof(QuestDialogWindow)].transform, ok = Ui("OkButton", dialog);
            Add<TweenPositionUI>(ok.gameObject);
            var cases = Enumerable.Range(0, 3).Select(i => Ui("Case" + i, dialog)).ToArray();
            foreach (Transform c in cases) { Add<UiTweenAlpha>(c.gameObject); Add<TweenPositionUI>(c.gameObject); }
            dialog.GetComponent<QuestDialogWindow>().Set("okButtonLabel", Label(ok, "Text")).Set("_okButton", Add<Button>(ok.gameObject))
                .Set("fade", Ui("Fade", dialog).gameObject).Set("questDescription", Add<UILabel>(Ui("Description", dialog).gameObject))
                .Set("_dialogCase", cases.Select(c => (RectTransform)c).ToArray()).Set("_text", cases.Select(c => Label(c, "Text")).ToArray())
                .Set("_hcaracterIcon", cases.Select(c => Add<Image>(Ui("Icon", Ui("Character", c)).gameObject)).ToArray());

            // The daily quests: a row per quest (icon, title, progress), the stage's reward row.
            Transform daily = prefabs[typeof(DailyQuestWindow)].transform, box = Ui("Window", daily);
            GameObject row = UiPrefab("DailyQuestItem");
            Add<Image>(Ui("Icon", row.transform).gameObject);
            Label(row.transform, "Title"); Label(row.transform, "Count");
            daily.GetComponent<DailyQuestWindow>().Set("dailyWindow", box.gameObject).Set("questItemPrefab", row).Set("grid", Ui("Grid", box).gameObject)
                .Set("bonusGrid", Ui("Bonus", box).gameObject).Set("bonusItemPrefab", RewardItemPrefab()).Set("stageLabel", Label(box, "Stage"))
                .Set("allDoneLabel", Ui("AllDone", box).gameObject);

            // A collection: its title, the item slots (icon, count), the rewards and the exchange button (calls Click).
            Transform collection = prefabs[typeof(CollectionWindow)].transform;
            GameObject slot = UiPrefab("CollectionItem");
            Add<Image>(slot);
            Label(slot.transform, "Count");
            collection.GetComponent<CollectionWindow>().Set("titleLabel", Label(collection, "Title")).Set("itemPrefab", slot)
                .Set("grid", Ui("Grid", collection).gameObject).Set("rewardsRoot", Ui("Rewards", collection)).Set("exchangeButton", Ui("Exchange", collection).gameObject);

            // The calendar: 31 day cells (cover, button, day number) over the month's picture, the month's reward.
            Transform calendar = prefabs[typeof(CalendarWindowView)].transform, days = Ui("Days", calendar), reward = Ui("Reward", calendar);
            var cells = Enumerable.Range(1, 31).Select(d => Ui(d.ToString(), days)).ToArray();
            foreach (Transform cell in cells) { Add<Image>(cell.gameObject); Add<Button>(cell.gameObject); Label(cell, "Day"); }
            calendar.GetComponent<CalendarWindowView>().Set("itemTransform", cells).Set("rewardTransform", reward).Set("monthLabel", Label(calendar, "Month"))
                .Set("daysCountLabel", Label(calendar, "DaysCount")).Set("rewardLabel", Label(reward, "Title")).Set("rewardIcon", Add<Image>(Ui("Icon", reward).gameObject))
                .Set("rewardButton", Add<Button>(reward.gameObject)).Set("rewardCollectedMark", Ui("Collected", reward).gameObject).Set("puzzleImage", Add<Image>(Ui("Picture", calendar).gameObject));

            // The amulet (the achievements' totem button): twelve pieces, each a locked placeholder over its part, the count and the information panel.
            Transform totem = prefabs[typeof(TotemWindow)].transform, info = Ui("Information", totem);
            Func<string, UI2DSprite[]> pieces = name => Enumerable.Range(1, 12).Select(i => Add<UI2DSprite>(Ui(name + i, totem).gameObject)).ToArray();
            totem.GetComponent<TotemWindow>().Set("totemParts", pieces("Part")).Set("totemLockedParts", pieces("Locked")).Set("InformationWindow", info.gameObject)
                .Set("titleLabel", Add<UILabel>(Ui("Title", totem).gameObject)).Set("countLabel", Add<UILabel>(Ui("Count", totem).gameObject))
                .Set("informationLabel", Add<UILabel>(Ui("Text", info).gameObject)).Set("acceptanceButtonLabel", Add<UILabel>(Ui("OkLabel", info).gameObject));
        }
    }
}
