using System.Linq;
using Area730.Notifications;
using Start;
using Xunit;

namespace Game.Tests
{
    public class PushesTests : Player
    {
        [Fact]
        public void LeavingWhileTheSawmillWorksLeavesAReminderForWhenItsProductIsReady()
        {
            UseSave(NewPlayersSaveWithStock("{\"1\": 0, \"20\": 3}"));
            // Crafts shorter than 30 minutes get no reminder: the sawmill's recipe takes an hour here.
            CraftingData.CraftData craft = DataUtility.craftingdata.GetCrafting(0);
            // The craft data is shared with every other test, so its time is put back in the
            // finally block.
            int time = craft.time;
            craft.time = 3600;
            try
            {
                Load("4");
                Host.Command("frames 30");
                Host.Command("click 4_1/60(Clone)");
                Host.Command("send canvas/ProductionWindow(Clone)/Content/ProductItem(Clone) Craft");
                Host.Command("send canvas/ProductionWindow(Clone)/Recipe Create");
                Host.Command("frames 30");
                // The reminders are scheduled when the application quits.
                UnityEngine.Application.Quit();

                NotificationInstance reminder = AndroidNotifications.Scheduled.Single(n => n.body == "A building has finished its product.");
                Assert.Equal("Your island", reminder.title);
                // The delay is in milliseconds: 3598000 to 3600000 allows up to two seconds of the
                // hour to pass between Create and the quit.
                Assert.InRange(reminder.delay, 3598000, 3600000);
            }
            finally { craft.time = time; }
        }
    }
}
