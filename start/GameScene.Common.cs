// The common windows' prefabs in the game scene "4", as their prefab assets hold them: the message
// window, the wait window, the level-up window with its reward rows, the daily bonus window (and the
// scene's EverydayBonusManager that opens it), the material tip window and ToolTipManager's tooltip.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void CommonWindows(Dictionary<Type, GameObject> prefabs)
        {
            // The daily bonus's manager is a scene object beside the other managers.
            Add<EverydayBonusManager>(new GameObject("EverydayBonusManager"));
            // The HUD's sales list gets a row when a level-up opens an offer.
            UnityEngine.Object.FindObjectOfType<SalesPresenter>().Set("scrollItemPrefab", SaleScrollItemPrefab());

            // The message window; the prefab wires OK to Click, cancel to CancelClick, buy to BuyClick.
            Transform simple = prefabs[typeof(SimpleWindow)].transform;
            simple.GetComponent<SimpleWindow>().Set("titleLabel", Label(simple, "Title")).Set("messageLabel", Label(simple, "Message"))
                .Set("incomeSprite", Add<Image>(Ui("Income", simple).gameObject)).Set("messageSprite", Add<Image>(Ui("Picture", simple).gameObject))
                .Set("cancelButton", Ui("CancelButton", simple).gameObject).Set("buyButton", Ui("BuyButton", simple).gameObject);

            Transform wait = prefabs[typeof(WaitToLoadWindow)].transform;
            wait.GetComponent<WaitToLoadWindow>().Set("window", Ui("Wait", wait).gameObject);

            // The level-up window plays its animator's triggers; the prefab wires OK to PressToClose.
            Transform levelUp = prefabs[typeof(LevelUpWindow)].transform;
            Add<Animator>(levelUp.gameObject);
            levelUp.GetComponent<LevelUpWindow>().Set("levelUpItem", LevelUpItemPrefab())
                .Set("octoImage", Add<Image>(Ui("Octopus", levelUp).gameObject)).Set("levelLabel", Label(levelUp, "Level"))
                .Set("levelTitleLabel", Label(levelUp, "Title")).Set("rewardGridLabel", Label(levelUp, "RewardsTitle"))
                .Set("okButtonLabel", Label(levelUp, "OkLabel")).Set("rewardGrid", Ui("Rewards", levelUp).gameObject);

            // The daily bonus: five day cards, each with its reward, taken mark and today's shine; the
            // prefab wires the take button to TakeReward.
            Transform bonus = prefabs[typeof(EverydayBonusWindow)].transform, panel = Ui("Window", bonus);
            var items = new RewardItem[5];
            var taken = new GameObject[5];
            var shines = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                Transform day = Ui("Day" + (i + 1), panel);
                items[i] = Add<RewardItem>(day.gameObject, "Icon", Add<Image>(Ui("Icon", day).gameObject), "Label", Label(day, "Count"));
                taken[i] = Ui("Taken", day).gameObject;
                shines[i] = Ui("Shine", day).gameObject;
            }
            bonus.GetComponent<EverydayBonusWindow>().Set("bonusWindow", panel.gameObject).Set("dayItems", items)
                .Set("takenMarks", taken).Set("todayShines", shines);

            // The tooltips that reward icons show through ToolTipManager (a scene object).
            Add<ToolTipManager>(new GameObject("ToolTipManager"), "toolTipPrefab", ToolTipPrefab());

            // The material tip window (NGUI widgets).
            Transform tips = prefabs[typeof(TipsWindow)].transform;
            tips.GetComponent<TipsWindow>().Set("sprite", Add<UI2DSprite>(Ui("Icon", tips).gameObject))
                .Set("title", Add<UILabel>(Ui("Title", tips).gameObject)).Set("description", Add<UILabel>(Ui("Description", tips).gameObject));
        }

        // A reward row: its icon and count, and the tip its tap shows.
        static GameObject LevelUpItemPrefab()
        {
            GameObject item = UiPrefab("LevelUpItem");
            Add<RewardItem>(item, "Icon", Add<Image>(Ui("Icon", item.transform).gameObject), "Label", Label(item.transform, "Count"));
            Add<TipCollider>(item);
            return item;
        }

        // A tooltip: its title and text labels, its background, and the fade and growth it ends with.
        static GameObject ToolTipPrefab()
        {
            GameObject tip = PlayerLoop.CreatePrefab("ToolTip");
            Add<TweenAlpha>(tip);
            Add<TweenScale>(tip);
            Add<ToolTipWindow>(tip, "labelText", Add<UILabel>(Ui("Text", tip.transform).gameObject),
                "titleText", Add<UILabel>(Ui("Title", tip.transform).gameObject), "background", Add<UISprite>(Ui("Background", tip.transform).gameObject));
            return tip;
        }

        // An offer in the HUD's sales list: its button, picture and time left.
        static GameObject SaleScrollItemPrefab()
        {
            GameObject item = UiPrefab("SaleScrollItem");
            Add<Button>(item);
            Add<SaleScrollItem>(item, "icon", Add<Image>(Ui("Icon", item.transform).gameObject), "timerLabel", Label(item.transform, "Timer"));
            return item;
        }
    }
}
