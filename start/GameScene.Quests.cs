// The quests in the game scene "4", as the scene and the prefab assets hold them: the HUD's story icon
// with its slide-out list of quest icons, the quest window with its mission and reward rows, and the
// reward window. The scene data the quest list reads is set here too: QuestManager opens the children
// of quest 1 for a new player (needOpenQuest), SpriteManager's story and character pictures, and the
// tip prefabs PrefabsManager and TipsController hand out. Art is blank. A prefab's buttons are wired to its scripts'
// handlers in the asset (QuestScrollItem.Click...): the host's `send` calls them.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Quests;

namespace Start
{
    public static partial class GameScene
    {
        static void QuestsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            UnityEngine.Object.FindObjectOfType<QuestManager>().Set("needOpenQuest", "1");
            UnityEngine.Object.FindObjectOfType<SpriteManager>().Set("_updatesIcon", new[] { Sprite.Placeholder("story_1") })
                .Set("_updatesIconOrder", new[] { 1 }).Set("_characterSprites", new[] { Sprite.Placeholder("character_0") });
            GameObject tip = UiPrefab("TipQuestPresenter");
            Add<UITip>(tip, "arrow", Ui("Arrow", tip.transform), "label", Label(tip.transform, "Text"));
            UnityEngine.Object.FindObjectOfType<PrefabsManager>().TipQuestPresenter = tip;
            // TipsController points a new player's arrow at the quest window's first help button.
            GameObject arrow = PlayerLoop.CreatePrefab("ArrowUITip");
            Add<ArrowUITip>(arrow, "arrow", Scenes.Child(arrow, "Arrow").transform);
            UnityEngine.Object.FindObjectOfType<TipsController>().ArrowUIPrefab = arrow;

            // The HUD's story icon (its prefab is made blank with the HUD), its list panel and a quest icon.
            GameObject icon = UiPrefab("QuestScrollItem");
            Add<QuestScrollItem>(icon, "newLabel", Ui("New", icon.transform).gameObject, "characterSprite", Add<Image>(Ui("Character", icon.transform).gameObject),
                "previewSprite", Add<Image>(Ui("Preview", icon.transform).gameObject), "BackGroundCircle", Add<Image>(Ui("Back", icon.transform).gameObject));
            GameObject panel = UiPrefab("QuestsScroolview");
            Add<QuestScroolViewContainer>(panel, "tweenposition", Add<TweenPositionUI>(panel, "to", Vector2.zero, "duration", 0.3f),
                "questScrollItemPrefab", icon, "ContentObject", Ui("Content", panel.transform).gameObject);
            var presenter = UnityEngine.Object.FindObjectOfType<QuestsPresenter>();
            var story = (GameObject)typeof(QuestsPresenter).GetField("StoryScrollItemPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(presenter);
            story.AddComponent<RectTransform>();
            Add<QuestsCharapter>(story, "StorySprite", Add<Image>(Ui("Story", story.transform).gameObject), "LabelCount", Label(story.transform, "Count"),
                "QuestsScroolviewPrefab", panel);

            // The quest window: title, description, the character, the mission and reward grids.
            Transform quest = prefabs[typeof(QuestWindow)].transform, main = Ui("Main", quest);
            quest.GetComponent<QuestWindow>().Set("mainContainer", main.gameObject).Set("BackContainer", Ui("Back", quest).gameObject)
                .Set("fade", Ui("Fade", quest).gameObject).Set("scrollArrows", new[] { Ui("Prev", main).gameObject, Ui("Next", main).gameObject })
                .Set("rewardItem", RewardItemPrefab()).Set("missionItem", MissionItemPrefab())
                .Set("missionsGrid", Ui("Missions", main).gameObject).Set("rewardGrid", Ui("Rewards", main).gameObject)
                .Set("questTitle", Label(main, "Title")).Set("questDescription", Label(main, "Description"))
                .Set("okButton", Add<Button>(Add<UISprite>(Ui("OkButton", main).gameObject).gameObject)).Set("okButtonLabel", Label(main.Find("OkButton"), "Text"))
                .Set("rewardLabel", Label(main, "RewardTitle")).Set("characterSprite", Add<Image>(Ui("Character", main).gameObject))
                .Set("background", (RectTransform)Ui("Background", main)).Set("missionItemHeight", 75).Set("FreeWindowWidth", 300);

            // The reward window a finished quest queues.
            Transform reward = prefabs[typeof(QuestRewardWindow)].transform, box = Ui("Window", reward);
            Add<TweenScale>(box.gameObject);
            reward.GetComponent<QuestRewardWindow>().Set("rewardItem", RewardItemPrefab()).Set("rewardGrid", Ui("Rewards", box).gameObject)
                .Set("questWindow", box.gameObject).Set("windowGO", box.gameObject).Set("thanksLabel", Ui("Thanks", box).gameObject)
                .Set("titleLabel", Label(box, "Title")).Set("questNameLabel", Label(box, "QuestName")).Set("goodLabel", Label(box, "Good"))
                .Set("characterSprite", Add<UI2DSprite>(Ui("Character", box).gameObject));
        }

        static GameObject RewardItemPrefab()
        {
            GameObject item = UiPrefab("RewardItem");
            Add<RewardItem>(item, "Icon", Add<Image>(Ui("Icon", item.transform).gameObject), "Label", Label(item.transform, "Count"));
            Add<TipCollider>(item);
            return item;
        }

        // A mission row: its icon, text and have/need count, the in-progress and done marks, the help,
        // skip and take buttons.
        static GameObject MissionItemPrefab()
        {
            GameObject item = UiPrefab("MissionItem");
            Transform t = item.transform, skip = Ui("Skip", t), help = Ui("Help", t), take = Ui("Take", t);
            Add<Button>(help.gameObject);
            Add<UISprite>(help.gameObject);
            Add<Button>(Add<Image>(take.gameObject).gameObject);
            Add<MissionItem>(item, "buttonSkip", skip.gameObject, "buttonSkipPrice", Label(skip, "Price"), "buttonHelp", help.gameObject,
                "buttonHelpLabel", Label(help, "Text"), "ButtonTake", take.gameObject, "buttonTakeLabel", Label(take, "Text"),
                "inProgress", Ui("InProgress", t).gameObject, "complete", Ui("Complete", t).gameObject,
                "itemNeedHave", Label(t, "Count"), "description", Label(t, "Description"), "sprite", Add<Image>(Ui("Icon", t).gameObject));
            return item;
        }
    }
}
