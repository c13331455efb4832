using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Requests of the game to the server stand-in, started as the host starts it.</summary>
    public class NetworkTests : PlayerWithServer
    {
        public NetworkTests()
        {
            Load(Scenes.PreGame);
        }

        protected override void Restore()
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        static Dictionary<string, string> Form(string ctr, string act)
        {
            return new Dictionary<string, string> { { "ctr", ctr }, { "act", act }, { "uID", "player1" } };
        }

        [Fact]
        public void APostGetsTheServerClockAndItsCallbackRunsInAFrame()
        {
            WebRequestPost.WebRequestCallBackResult reply = null;
            int callbackThread = -1;
            WebRequestResult result = WebRequestPost.StartSocketWebRequest(Form("user", "time"), WebRequestPost.RouteType.NULL, o =>
            {
                reply = (WebRequestPost.WebRequestCallBackResult)o;
                callbackThread = Environment.CurrentManagedThreadId;
            });

            RunFramesUntil(() => reply != null);

            Assert.True(result.finish);
            Assert.Equal(result.id, reply.Id);
            long time = long.Parse(JsonMapper.ToObject(reply.ResultString)["data"]["__time"].ToString());
            Assert.InRange(time - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -5, 5);
            Assert.Equal(Environment.CurrentManagedThreadId, callbackThread);
        }

        [Fact]
        public void FieldsArriveAsTheyWereSent()
        {
            server.Route("test", "echo", (form, s) => form["data"] + "|" + form["msg"]);
            string data = WebRequestPost.EncodeBaseString("{\"OrderId\":\"a+b\"}>>?");
            var fields = Form("test", "echo");
            fields.Add("data", data);
            fields.Add("msg", "a & b = c");

            WebRequestResult result = WebRequestPost.StartSocketWebRequest(fields);
            RunFramesUntil(() => result.finish);

            Assert.Equal(data + "|a & b = c", result.resultString);
        }

        [Fact]
        public void ARouteTheServerDoesNotKnowEndsAsErrorWithoutCallback()
        {
            bool called = false;
            WebRequestResult result = WebRequestPost.StartSocketWebRequest(Form("user", "nothing"), WebRequestPost.RouteType.NULL, o => called = true);

            RunFramesUntil(() => result.finish);
            PlayerLoop.RunFrames(3);

            Assert.Equal("ERROR", result.resultString);
            Assert.False(called);
        }

        [Fact]
        public void TheConnectionCheckAsksTheServerAndPostsReachIt()
        {
            NetworkManager network = NetworkManager.instance;
            Assert.True(Check(network));

            WWW www = network.POST(Form("user", "version"));
            RunFramesUntil(() => www.isDone);
            Assert.Null(www.error);
            Assert.Equal(Application.version, JsonMapper.ToObject(www.text)["data"]["appVersion"].ToString());

            int noInternet = 0;
            Action count = () => noInternet++;
            NetworkManager.OnNoInternetFound += count;
            try
            {
                server.Dispose();
                Assert.False(Check(network));
                Application.internetReachability = NetworkReachability.NotReachable;
                Assert.False(NetworkManager.checkInternetQuick());
                Assert.Equal(2, noInternet);
            }
            finally { NetworkManager.OnNoInternetFound -= count; }
        }

        static bool Check(NetworkManager network)
        {
            bool done = false;
            IEnumerator Run()
            {
                yield return network.StartCoroutine(network.CheckInternet());
                done = true;
            }
            network.StartCoroutine(Run());
            RunFramesUntil(() => done);
            return network.IsInternetConnected();
        }
    }
}
