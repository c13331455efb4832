using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SocialTests : Player
    {
        [Fact]
        public void AFloorsBuildingOfAFriendTakesOneEnergyKickADayAndTheRecordIsKept()
        {
            new GameObject("UserController").AddComponent<UserController>().friendID = "friend1";
            FriendsManager.instance.ReadFriendData();
            Assert.True(FriendsManager.instance.HasFreeKick("12"));

            // Saving and reading back makes the checks below test the stored kick record, not only
            // the state held in memory.
            FriendsManager.instance.KickToFloors("12");
            FriendsManager.instance.SaveFriendData();
            FriendsManager.instance.ReadFriendData();

            Assert.False(FriendsManager.instance.HasFreeKick("12"));
            Assert.True(FriendsManager.instance.HasFreeKick("13"));
        }
    }
}
