using System;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's requests to the server stand-in, sent by the game's own code.</summary>
    public class ServerRoutesTests : PlayerWithServer
    {
        public ServerRoutesTests()
        {
            Load(Scenes.PreGame);
        }

        /// <summary>
        /// The scene's User is reused if there is one; the requests go out under its userID.
        /// </summary>
        static User Player(string id)
        {
            User user = UnityEngine.Object.FindObjectOfType<User>() ?? new GameObject("User").AddComponent<User>();
            user.userID = id;
            return user;
        }

        [Fact]
        public void AGiftSentToAFriendIsListedForTheFriendAndTakenOnce()
        {
            User user = Player("sender");
            string listed = null, sent = null, taken = null;
            // The handlers are kept in variables so the same delegates can be taken off the static
            // events in the finally block.
            Action<string> onTake = answer => listed = answer, onSend = answer => sent = answer, onGrab = answer => taken = answer;
            GiftManager.OnTake += onTake;
            GiftManager.OnSend += onSend;
            GiftManager.OnGrab += onGrab;
            try
            {
                GiftManager.instance.SendGifts("friend", 28);
                RunFramesUntil(() => sent != null);
                // With the id switched, the list is asked for as the friend.
                user.userID = "friend";
                GiftManager.instance.GetGiftsList();
                RunFramesUntil(() => listed != null);
                Assert.Equal(new[] { 28 }, GiftManager.instance.LoadGifts().Values);

                GiftManager.instance.GrabGifts();
                RunFramesUntil(() => taken != null);
                // Clearing the answer makes the next wait hold for the new list, not the old one.
                listed = null;
                GiftManager.instance.GetGiftsList();
                RunFramesUntil(() => listed != null);
                // After the grab the friend's list is empty: the gift is taken once.
                Assert.Empty(GiftManager.instance.LoadGifts());
            }
            finally
            {
                GiftManager.OnTake -= onTake;
                GiftManager.OnSend -= onSend;
                GiftManager.OnGrab -= onGrab;
            }
        }
    }
}
