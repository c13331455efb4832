using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorkerTests : Player
    {
        const string Tree = "4_1/300(Clone)";

        [Fact]
        public void TappingTheTreeSendsTheLumberjackToChopItAndFiveChopsMeetTheFirstQuest()
        {
            // Errors are collected from before the load, so any logged while loading also fail the
            // test.
            var errors = CollectErrors();
            Load("4");
            Host.Command("frames 30");
            GameObject lumberjack = Host.Find("4_1/301(Clone)/Lumberjack");
            // The walk moves the parent, so its position is the one compared later.
            Vector3 start = lumberjack.transform.parent.localPosition;

            // A tap on the tree: the lumberjack walks to the cell beside it (one right, one up), chops, and the wood goes to the stock.
            Host.Command("click " + Tree);
            // The walk starts on the tap itself, before any frame runs.
            Assert.True(lumberjack.GetComponent<Walk>().IsWalked);
            Host.Command("frames 150");
            Assert.Equal(new Vector2(5, 3), lumberjack.GetComponent<Replace>().positionInGrid);
            Assert.NotEqual(start, lumberjack.transform.parent.localPosition);
            Assert.Equal(1, Stock.instance.GetMaterialCount(20));
            // Each chop takes one from capacity, so it goes from 5 to 4. Five chops empty the
            // tree.
            Assert.Equal(4, Host.Find(Tree).GetComponent<Resource>().capacity);

            // Four more chops, each given the same 150 frames as the first.
            for (int chop = 2; chop <= 5; chop++)
            {
                Host.Command("click " + Tree);
                Host.Command("frames 150");
            }
            Assert.Equal(5, Stock.instance.GetMaterialCount(20));
            Assert.True(QuestManager.instance.IsQuestPassed(2));
            Assert.Throws<System.ArgumentException>(() => Host.Find(Tree));   // the last chop takes the tree away
            Assert.Empty(errors);
        }

        [Fact]
        public void ATapOnTheTreeTheLumberjackIsAlreadyWorkingGivesNoSecondChop()
        {
            Load("4");
            Host.Command("frames 30");
            Host.Command("click " + Tree);
            Host.Command("click " + Tree);
            // 300 frames is time for two chops, yet only one is counted.
            Host.Command("frames 300");
            Assert.Equal(1, Stock.instance.GetMaterialCount(20));
            Assert.Equal(4, Host.Find(Tree).GetComponent<Resource>().capacity);
        }

        [Fact]
        public void StoppingTheWorkOnTheWayLeavesTheTreeToTheNextTap()
        {
            var errors = CollectErrors();
            Load("4");
            Host.Command("frames 30");
            Host.Command("click " + Tree);
            // 20 frames is well short of the 150 a full trip takes, so the work stops on the way.
            Host.Command("frames 20");
            Host.Command("send canvas/TopPanel StopWorkClick");
            Host.Command("click " + Tree);
            Host.Command("frames 150");
            // Only the second tap chops. The stopped trip took no wood.
            Assert.Equal(1, Stock.instance.GetMaterialCount(20));
            Assert.Empty(errors);
        }
    }
}
