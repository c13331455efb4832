using System;
using System.IO;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PrefsManagerTests : Player
    {
        [Fact]
        public void SettingsAreKeptInThePlayerPrefsFileAcrossAStart()
        {
            PrefsManager.SetObj(PrefsTypes.Vip, 3);
            PrefsManager.SetObj(PrefsTypes.LastSceneName, "4");

            // A new start reads the file again.
            Application.persistentDataPath = DataPath + "-other";
            Application.persistentDataPath = DataPath;

            Assert.Equal(3, PrefsManager.GetObj(PrefsTypes.Vip));
            Assert.Equal("4", PrefsManager.GetObj(PrefsTypes.LastSceneName));
            Assert.Contains("LastSceneName", File.ReadAllText(Path.Combine(DataPath, "playerprefs.json")));
        }

        [Fact]
        public void MissingSettingsReadAsPlayerPrefsDefaults()
        {
            Assert.Equal(0, PrefsManager.GetObj(PrefsTypes.NeedConnectGameServices));
            Assert.Equal("", PrefsManager.GetObj(PrefsTypes.LastSceneName));
        }

        [Fact]
        public void PerWorldKeysFollowTheOpenSceneOrTheGivenOne()
        {
            Load(Start.Scenes.PreGame);

            PrefsManager.SetObj(PrefsTypes.SceneName, "changes");
            PrefsManager.SetObjLoadFromSave(PrefsTypes.TempedWorkers, "Forest", "[1,2]");
            PrefsManager.SetObjLoadFromSave(PrefsTypes.TempedWorkers, "", "[3]");

            Assert.Equal("changes", PlayerPrefs.GetString("PreGameScene"));
            Assert.Equal("[1,2]", PlayerPrefs.GetString("Temped_WorkersForest"));
            Assert.Equal("[3]", PrefsManager.GetObj(PrefsTypes.TempedWorkers));
        }

        [Fact]
        public void TextIsParsedOnlyWhereTheCallerAsksForIt()
        {
            PrefsManager.SetObjWithCheckDataType(PrefsTypes.Vip, "5");

            Assert.Equal(5, PlayerPrefs.GetInt("Vip"));
            Assert.Throws<InvalidCastException>(() => PrefsManager.SetObj(PrefsTypes.Vip, "6"));
            Assert.Throws<FormatException>(() => PrefsManager.SetObjWithCheckDataType(PrefsTypes.Vip, "six"));
        }
    }
}
