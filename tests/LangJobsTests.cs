using SaveManagerNamespace;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LangJobsTests : Player
    {
        [Fact]
        public void ATimeOverADayReadsInThePlayersLanguage()
        {
            PrefsManager.SetObj(PrefsTypes.CurrentLanguage, "en");
            Lang.PickLanguage();

            // 86400 + 3600 + 65 gives 1 d, 1 h, 1 min and 5 sec. The trailing space is part of the
            // format.
            Assert.Equal("1 d 1 h 1 min 5 sec ", TimeConverter.timeToDaysWithHours(86400 + 3600 + 65));
        }

        [Fact]
        public void ALockedSignShowsItsKeysText()
        {
            Load(Start.Scenes.PreGame);
            PrefsManager.SetObj(PrefsTypes.CurrentLanguage, "fr");
            Lang.PickLanguage();
            var sign = new GameObject("Locked");
            var item = sign.AddComponent<LockedItem>();
            item.LockedText = sign.AddComponent<TextMeshPro>();
            item.LocalKey = "storage:7:title";

            // LockedItem fills its text only when a frame runs.
            PlayerLoop.RunFrame();

            // The French text for the key.
            Assert.Equal("Énergie", item.LockedText.text);
        }
    }
}
