using System.Collections.Generic;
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
    }
}
