/*
 * Two integer-backed enums for push notifications, each ending in a Null or None member after its
 * real values.
 */
namespace PushNotifications
{
    public enum NotificationType : int
    {
        HarvestComplete,
        EnergyIsFull,
        AnimalsReadyToCollect,
        BuildingCraftComplete,
        GoldenDecorComplete,
        EveryDayBonus,
        SixHoursLater,
        ThreeDaysLater,
        /// <summary>
        /// Null comes last, so its value is eight, one past ThreeDaysLater at seven.
        /// </summary>
        Null
    }

    public enum VisualNotificationType : int
    {
        Harvest,
        Animals,
        Mining,
        Building,
        Etc,
        EveryDay,
        Actions,
        None
    }
}
