using System;
using LitJson;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Disposable so the static device language is reset after each test.
    /// </summary>
    public class LangTests : Player, IDisposable
    {
        [Fact]
        public void TheSavedLanguageWinsOverTheDevicesAndItsTextsAreLoaded()
        {
            Application.systemLanguage = SystemLanguage.German;
            // The saved "en" wins over the device's German.
            PrefsManager.SetObj(PrefsTypes.CurrentLanguage, "en");

            Lang.PickLanguage();

            Assert.Equal("en", Lang.GetCurrLanguage());
            Assert.Equal("h", Lang.localeDictionary["flash:1382952379728"]);
        }

        [Fact]
        public void WithoutAValidSavedLanguageTheDevicesIsUsed()
        {
            Application.systemLanguage = SystemLanguage.German;
            // "xx" is no language the game has, so the device's German is used.
            PrefsManager.SetObj(PrefsTypes.CurrentLanguage, "xx");

            Lang.PickLanguage();

            Assert.Equal("de", Lang.GetCurrLanguage());
            Assert.Equal("Std", Lang.localeDictionary["flash:1382952379728"]);
        }

        [Fact]
        public void ADeviceLanguageTheGameLacksFallsBackToRussian()
        {
            // No saved language is set, and Japanese is not offered.
            Application.systemLanguage = SystemLanguage.Japanese;

            Lang.PickLanguage();

            Assert.Equal("ru", Lang.GetCurrLanguage());
            Assert.Equal("ч", Lang.localeDictionary["flash:1382952379728"]);
        }

        [Fact]
        public void TheGameDataTextsAtLocaleKeysAreTranslated()
        {
            PrefsManager.SetObj(PrefsTypes.CurrentLanguage, "en");
            Lang.PickLanguage();
            // "7" has a translation for its title key; "9" has none, and price is no text.
            JsonData data = JsonMapper.ToObject("{\"storage\":{\"7\":{\"title\":\"Энергия\",\"price\":[5]},\"9\":{\"title\":\"t9\"}}}");

            Lang.TranslateGameData(data);

            Assert.Equal("Energy", data["storage"]["7"]["title"].ToString());
            // Without a translation, the text stays as it was.
            Assert.Equal("t9", data["storage"]["9"]["title"].ToString());
            Assert.Equal(5, (int)data["storage"]["7"]["price"][0]);
        }

        [Fact]
        public void ATextThatIsNoKeyGetsItsArgumentsInTurn()
        {
            PrefsManager.SetObj(PrefsTypes.CurrentLanguage, "en");
            Lang.PickLanguage();

            Assert.Equal("Energy", Locale.__e("storage:7:title"));
            // Each %s takes the next argument in turn; one left over once the arguments run out
            // stays as it is.
            Assert.Equal("2 of 5 %s", Locale.__e("%s of %s %s", "2", "5"));
        }

        void IDisposable.Dispose()
        {
            Application.systemLanguage = SystemLanguage.English;
            // Restores the device language, then runs Player's own cleanup.
            Dispose();
        }
    }
}
