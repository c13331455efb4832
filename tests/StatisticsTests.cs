using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SaveManagerNamespace;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The day's statistics that the last session stored, sent by the StatisticsCollector at the start.</summary>
    public class StatisticsTests : PlayerWithServer
    {
        const string Record = "{\"total\":{\"2\":100},\"actions\":{},\"objects\":{},\"session\":{},\"FB\":{}}";
        static readonly int Today = (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400);
        static string Key { get { return "statistics/" + User.StaticUserID; } }

        static void StoredRecordOf(int day)
        {
            PrefsManager.SetObj(PrefsTypes.StatisticsLog, day.ToString());
            PrefsManager.SetObj(PrefsTypes.CurStatLog, Record);
        }

        bool Sent() { lock (server.Store) return server.Store.ContainsKey(Key); }

        protected override void Restore() { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }

        [Fact]
        public void ARecordStoredOnAnEarlierDayIsSentUnderThatDayAlone()
        {
            string yesterday = (Today - 86400).ToString();
            StoredRecordOf(Today - 86400);
            StartTheGame();
            RunFramesUntil(Sent);
            var days = (JObject)JArray.Parse(server.Store[Key])[0]["data"];
            Assert.Equal(new[] { yesterday }, days.Properties().Select(day => day.Name));
            Assert.Equal(100, (int)days[yesterday]["Android"]["total"]["2"]);
        }

        // A failed upload keeps the record; a try while offline leaves the next resume to send it.
        [Fact]
        public void AFailedOrOfflineUploadKeepsTheRecordForTheNextResume()
        {
            StoredRecordOf(Today);
            server.RoutePost("/statistics", null);
            StartTheGame();
            Assert.Equal(Record, PrefsManager.GetObj(PrefsTypes.CurStatLog).ToString());

            Start.Routes.RegisterAll(server);
            PlayerLoop.BroadcastAll("OnApplicationPause", false);
            RunFramesUntil(() => StatisticsCollector.instance.sendStatistics);
            Application.internetReachability = NetworkReachability.NotReachable;
            PlayerLoop.RunFrames(60);
            Assert.False(Sent());
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            PlayerLoop.BroadcastAll("OnApplicationPause", false);
            RunFramesUntil(Sent);
        }
    }
}
