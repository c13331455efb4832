using System.Collections.Generic;

/// <summary>
/// A running mission: the room (the mission house's sid), the unix time it ends and the personages
/// sent on it.
/// </summary>
public class InstanceRoomData
{
	public int roomSid;
	public int endTime;
	public List<int> personagesSids;

	public InstanceRoomData(int roomSid, int endTime, List<int> personagesSids)
	{
		this.roomSid = roomSid;
		this.endTime = endTime;
		this.personagesSids = personagesSids;
	}
}
