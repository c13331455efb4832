using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the running missions by room sid, answers whether a personage is away on one, and marks
/// the mission houses whose mission is over (the button over the house that opens the reward).
/// </summary>
public class InstanceManager : MonoBehaviour
{
	private static InstanceManager _instance;

	public Dictionary<int, InstanceRoomData> instanceData = new Dictionary<int, InstanceRoomData>();

	public static InstanceManager instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<InstanceManager>();
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	/// <summary>True while the personage is in the team of a running mission.</summary>
	public bool IsPersonageBusy(int sid)
	{
		foreach (var room in instanceData.Values)
		{
			if (room.personagesSids != null && room.personagesSids.Contains(sid))
				return true;
		}
		return false;
	}

	/// <summary>The mission of the house with this sid is over: its reward button shows.</summary>
	public void ShowInstanceButton(string sid)
	{
		foreach (var unit in FindObjectsOfType<Unit>())
		{
			if (unit.sid == sid)
				unit.CreateNotification("instance", string.Empty, true);
		}
	}

	/// <summary>The reward was taken: the button goes and the room is free again.</summary>
	public void HideInstanceButton(string sid)
	{
		foreach (var unit in FindObjectsOfType<Unit>())
		{
			if (unit.sid == sid)
				unit.HideNotification();
		}
		instanceData.Remove(int.Parse(sid));
	}
}
