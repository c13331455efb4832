/// <summary>
/// The building friends raise floor by floor with their kicks (FloorsManager keeps the kicks as
/// MFloorsData). In a friend's world a tap opens the window to kick it.
/// </summary>
public class MFloors : FloorsPrototype
{
	public override void GuestClicked()
	{
		base.GuestClicked();
		WindowManager.instance.AddWindowToQueue<MFloorsFriendWindow>(WindowPriority.Low);
	}
}
