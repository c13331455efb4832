// The settings' windows in the game scene "4", as their prefab assets hold them: each of the four
// (settings, language, feedback, our games) carries the tab strip SettingsButtonContainer (the tabs'
// labels, the flag, the four tab buttons, which the prefab wires to LanguageBtn, SettingsBtn,
// FeedbackBtn and OurGamesBtn: the host's `send`); the language window holds a ChooseLangItem per
// locale file (a tap: SetLang; OK: the window's Click); the feedback window its two input fields
// (send: Send); our games its four pictures and go labels (GoToDome...); the rate window its labels
// (RateNow, ChangeShowState).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static void SettingsPrefabs(Dictionary<Type, GameObject> prefabs)
        {
            foreach (Type type in new[] { typeof(SettingsWindowUI), typeof(ChooseLangWindow), typeof(FeedBackWindow), typeof(OurGamesWindow) })
            {
                Transform window = prefabs[type].transform, tabs = Ui("Tabs", window);
                Add<SettingsButtonContainer>(tabs.gameObject, "currentWinow", window.GetComponent(type),
                    "langLabel", Label(tabs, "LangLabel"), "settingsLabel", Label(tabs, "SettingsLabel"),
                    "feedbackLabel", Label(tabs, "FeedbackLabel"), "gamesLabel", Label(tabs, "GamesLabel"),
                    "flagButtonSprite", Add<Image>(Ui("Flag", tabs).gameObject),
                    "languageSprites", new[] { "ru", "en", "de", "pl", "es", "fr", "it", "nl", "pt" }.Select(Sprite.Placeholder).ToArray(),
                    "settingButtons", new[] { "LangTab", "SettingsTab", "FeedbackTab", "GamesTab" }.Select(n => (RectTransform)Ui(n, tabs)).ToArray());
            }

            // One item per language the locale files hold, named by its code.
            Transform langs = prefabs[typeof(ChooseLangWindow)].transform;
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", "Locale"), "*.json").OrderBy(f => f))
            {
                string code = Path.GetFileNameWithoutExtension(file);
                Transform item = Ui(code, langs);
                Add<ChooseLangItem>(item.gameObject, "langCode", code, "tick", Ui("Tick", item).gameObject);
            }

            Transform feedback = prefabs[typeof(FeedBackWindow)].transform, form = Ui("Window", feedback);
            feedback.GetComponent<FeedBackWindow>().Set("feedBackWindow", form.gameObject)
                .Set("mailInput", Add<TMP_InputField>(Ui("Mail", form).gameObject)).Set("messageInput", Add<TMP_InputField>(Ui("Message", form).gameObject));

            Transform games = prefabs[typeof(OurGamesWindow)].transform, list = Ui("Window", games);
            games.GetComponent<OurGamesWindow>().Set("ourGamesWindow", list.gameObject).Set("scroll", Add<ScrollRect>(list.gameObject))
                .Set("goLabels", Enumerable.Range(1, 4).Select(i => Label(list, "Go" + i)).ToArray())
                .Set("domeImg", Add<Image>(Ui("Picture1", list).gameObject)).Set("lumeriaImg", Add<Image>(Ui("Picture2", list).gameObject))
                .Set("totemImg", Add<Image>(Ui("Picture3", list).gameObject)).Set("westernImg", Add<Image>(Ui("Picture4", list).gameObject));

            Transform rate = prefabs[typeof(RateWindow)].transform, box = Ui("Window", rate);
            rate.GetComponent<RateWindow>().Set("window", box.gameObject).Set("characterSprite", Add<Image>(Ui("Character", box).gameObject))
                .Set("titleLabel", Label(box, "Title")).Set("messageLabel", Label(box, "Message")).Set("rateLabel", Label(box, "RateLabel"));
        }
    }
}
