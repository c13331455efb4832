// The achievement window's prefab in the game scene "4", as its prefab asset holds it: the sliding
// panel with the title, description, achieved and count labels, the grid the rows go in, and the row
// prefab (title, stage, progress, the take button that shows while a reward is ready). The HUD's
// ButtonManager opens it (OpenAchivementWindow); the asset wires the row's take button to
// AchivementItem.TakeReward and the close button to CloseWithSound: the host's `send` calls them.
// Art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void AchievementsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            Transform window = prefabs[typeof(AchivementWindow)].transform, box = Ui("Window", window);
            Transform grid = Ui("Grid", box);
            Add<UIGrid>(grid.gameObject);
            window.GetComponent<AchivementWindow>().Set("achivementItem", AchivementItemPrefab()).Set("grid", grid.gameObject)
                .Set("titleLabel", Label(box, "Title")).Set("descriptionLabel", Label(box, "Description"))
                .Set("achivedLabel", Label(box, "Achived")).Set("countLabel", Label(box, "Count"))
                .Set("tween", Add<TweenPositionUI>(box.gameObject, "from", new Vector2(0f, -600f), "to", Vector2.zero, "duration", 0.3f));
        }

        static GameObject AchivementItemPrefab()
        {
            GameObject item = UiPrefab("AchivementItem");
            Transform t = item.transform, take = Ui("Take", t);
            Add<Button>(Add<Image>(take.gameObject).gameObject);
            Add<AchivementItem>(item, "titleLabel", Label(t, "Title"), "stageLabel", Label(t, "Stage"),
                "progressLabel", Label(t, "Progress"), "rewardButton", take.gameObject);
            return item;
        }
    }
}
