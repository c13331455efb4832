using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Start;
using UnityEngine;
using UnityEngine.UI;
using StateMachine;
using Xunit;

namespace Game.Tests
{
    public class SocialTests : Player
    {
        [Theory]
        [InlineData(FacebookState.FBMeComplete, FacebookState.FBFriendsComplete)]
        [InlineData(FacebookState.FBFriendsComplete, FacebookState.FBMeComplete)]
        public void TheSignInCompletesOnceBothAnswersArriveInEitherOrder(FacebookState first, FacebookState second)
        {
            FacebookStateMachine machine = FacebookStateMachine.Instance;
            machine.Reset();
            var completed = new List<FacebookState>();
            machine.SetState(FacebookState.Init);
            machine.InitCallbackForState(FacebookState.FBComplete, () => completed.Add(machine.CurState));

            machine.SetState(first);
            Assert.Empty(completed);
            machine.SetState(second);

            Assert.Equal(new[] { FacebookState.FBComplete }, completed);
            Assert.Equal(FacebookState.FBComplete, machine.CurState);
            machine.Reset();
        }

        [Fact]
        public void ANewSignInForgetsTheAnswersOfTheLastOne()
        {
            FacebookStateMachine machine = FacebookStateMachine.Instance;
            machine.Reset();
            machine.SetState(FacebookState.FBMeComplete);
            machine.SetState(FacebookState.Init);
            machine.SetState(FacebookState.FBFriendsComplete);

            Assert.Equal(FacebookState.FBFriendsComplete, machine.CurState);
            machine.Reset();
        }

        [Fact]
        public void AMaterialsProducerIsFoundOnItsTerritory()
        {
            Assert.Equal("4", TerritoryManager.Instance.TerritoryOfMat("60"));
            Assert.Null(TerritoryManager.Instance.TerritoryOfMat("999"));
        }

        [Fact]
        public void TheTutorialEndsAfterItsStepsAndTellsItsEnd()
        {
            var user = new GameObject("UserController").AddComponent<UserController>();
            var world = new GameObject("WorldManager").AddComponent<WorldManager>();
            user.isTutorial = true;
            world.worldState = WorldState.TUTORIAL;
            var tutorial = new GameObject("TutorialController").AddComponent<TutorialController>();
            tutorial.tutoPhase = 1;
            int ended = 0;
            Action onEnd = () => ended++;
            TutorialController.TutorialComplete += onEnd;
            try
            {
                tutorial.TutorialUnitClick(false); // the first step waits for a dialog's OK
                Assert.Equal(1, tutorial.tutoPhase);
                tutorial.TutorialUnitClick(true);
                tutorial.TutorialUnitClick(false);
                tutorial.TutorialUnitClick(true); // the second step waits for a pointed button
                Assert.Equal(0, ended);
                tutorial.TutorialUnitClick(false);

                Assert.Equal(1, ended);
                Assert.False(user.isTutorial);
                Assert.Equal(WorldState.MAIN_WORLD, world.worldState);
            }
            finally
            {
                TutorialController.TutorialComplete -= onEnd;
            }
        }

        [Fact]
        public void APointedButtonCountsForTheTutorialOnce()
        {
            new GameObject("UserController").AddComponent<UserController>().isTutorial = true;
            var tutorial = new GameObject("TutorialController").AddComponent<TutorialController>();
            tutorial.tutoPhase = 2;
            var button = new GameObject("Button").AddComponent<Button>();
            tutorial.AddTutorialClickToButton(button);

            button.onClick.Invoke();
            button.onClick.Invoke();

            Assert.Equal(3, tutorial.tutoPhase);
        }

        [Fact]
        public void AFloorsBuildingOfAFriendTakesOneEnergyKickADayAndTheRecordIsKept()
        {
            new GameObject("UserController").AddComponent<UserController>().friendID = "friend1";
            FriendsManager.instance.ReadFriendData();
            Assert.True(FriendsManager.instance.HasFreeKick("12"));

            FriendsManager.instance.KickToFloors("12");
            FriendsManager.instance.SaveFriendData();
            FriendsManager.instance.ReadFriendData();

            Assert.False(FriendsManager.instance.HasFreeKick("12"));
            Assert.True(FriendsManager.instance.HasFreeKick("13"));
        }
    }

    public class GiftTests : PlayerWithServer
    {

        [Fact]
        public void TheWaitingGiftsAreListedFromTheServer()
        {
            server.Route("gift", "list", (form, s) => "{\"data\":{\"json\":{\"gifts\":{\"g1\":{\"from\":\"f1\",\"sID\":20,\"count\":2}}}}}");
            string told = null;
            Action<string> onTake = answer => told = answer;
            GiftManager.OnTake += onTake;
            try
            {
                GiftManager.instance.GetGiftsList();
                var clock = Stopwatch.StartNew();
                while (told == null && clock.Elapsed < TimeSpan.FromSeconds(10)) { PlayerLoop.RunFrame(); Thread.Sleep(5); }

                Assert.NotNull(told);
                Assert.Equal(20, GiftManager.instance.LoadGifts()["g1"]);
                Assert.Equal(1, GiftManager.instance.GiftCount);
            }
            finally
            {
                GiftManager.OnTake -= onTake;
            }
        }
    }
}
