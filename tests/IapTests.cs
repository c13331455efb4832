using System.Collections.Generic;
using Core.SceneConfigurator;
using IAP.IAPSystem.IAPBridge.NetworkBridge;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IapTests : Player
    {
        [Fact]
        public void UnsentOrderChecksAreKeptOnTheDeviceAcrossAStart()
        {
            Load(Scenes.PreGame);
            new GameObject("StartSceneMonoFile").AddComponent<StartSceneMonoFile>();
            var saveController = new IapSaveController();
            // The controller starts with no saved checks.
            Assert.Empty(saveController.GetDataList());

            saveController.AddSaveData(new Dictionary<string, string> { { "ctr", "orders" }, { "act", "checkorder" } });
            // After quit, a new controller reads the list from the device, which shows the check
            // was kept.
            Host.Command("quit");

            var saved = Assert.Single(new IapSaveController().GetDataList());
            Assert.Equal("checkorder", saved.RequestData["act"]);
        }
    }
}
