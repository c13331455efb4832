/*
 * Holds floors save records grouped by world name and finds, creates, updates or removes them by
 * replaceID. FloorsContainer builds records through reflection, choosing the three-argument
 * constructor when the record type declares an "additionalData" member. Each record keeps the kick
 * count per friend id, and TFloorsData also keeps an untyped additional payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FloorsSaveData
{
	public class FloorsContainer
	{
		/// <summary>
		/// The field is readonly, but the dictionary and lists inside it change in place and are
		/// shared with whoever passed them in.
		/// </summary>
		public readonly Dictionary<string, List<FloorsDataPrototype>> floorsData;

		public FloorsContainer(Dictionary<string, List<FloorsDataPrototype>> newFloorsData)
		{
			floorsData = newFloorsData;
		}

		public FloorsDataPrototype GetFloorsData<FloorsDataType>(string worldName, int replaceID) where FloorsDataType : FloorsDataPrototype
		{
			// An unknown world is added together with an empty record for this replaceID; a known
			// world is returned as is, and a missing id there gives null.
			if (!floorsData.ContainsKey(worldName))
				UpdateFloorsData<FloorsDataType>(worldName, replaceID, new Dictionary<string, int>());

			return floorsData[worldName].FirstOrDefault(data => data.replaceID == replaceID);
		}

		public List<string> GetHelpedFriendsList<FloorsDataType>(string worldName, int replaceID)
			where FloorsDataType : FloorsDataPrototype
		{
			FloorsDataPrototype floorsData = GetFloorsData<FloorsDataType>(worldName, replaceID);

			return floorsData == null ? new List<string>() : floorsData.friendsKicks.Keys.ToList();
		}

		public void UpdateFloorsData<FloorsDataType>(string worldName, int replaceID, Dictionary<string, int> friendsKicks,
			object additionalData = null)
			where FloorsDataType : FloorsDataPrototype
		{
			if (!floorsData.ContainsKey(worldName))
				floorsData.Add(worldName, new List<FloorsDataPrototype>());

			// An existing record has its data replaced through UpdateData; otherwise a new record
			// of FloorsDataType is appended.
			if (floorsData[worldName].Any(data => data.replaceID == replaceID))
			{
				floorsData[worldName].First(data => data.replaceID == replaceID).UpdateData(friendsKicks, additionalData);
			}
			else
			{
				var floorDataType = typeof(FloorsDataType);
				// TFloorsData declares a public additionalData field, so it gets the
				// three-argument constructor; the other record types get the two-argument one.
				var hasAdditionalData = typeof(FloorsDataType).GetMember("additionalData").Length > 0;
				if (hasAdditionalData)
					floorsData[worldName].Add(
						(FloorsDataType) Activator.CreateInstance(floorDataType, replaceID, friendsKicks, additionalData));
				else
					floorsData[worldName].Add(
						(FloorsDataType) Activator.CreateInstance(floorDataType, replaceID, friendsKicks));
			}
		}

		public void DeleteFloorsData(string worldName, int replaceID)
		{
			// Missing worlds and ids are ignored; the world's list stays even when it becomes
			// empty.
			if (!floorsData.ContainsKey(worldName))
				return;

			FloorsDataPrototype targetFloors = floorsData[worldName].FirstOrDefault(
					floorsPrototype => floorsPrototype.replaceID == replaceID);
			if (targetFloors == null)
				return;

			floorsData[worldName].Remove(targetFloors);
		}
	}

	/// <summary>
	///     Нужно наследовать для каждого Floor'а.
	///     Если нужно сохранить что-то в additionalData, сохранить можно, только указав это в типе класса при наследовании.
	/// </summary>
	public abstract class FloorsDataPrototype
	{
		public Type type;
		public int replaceID;
		public Dictionary<string, int> friendsKicks;

		/// <summary>
		///     Обновляет все данные.
		/// </summary>
		public virtual void UpdateData(Dictionary<string, int> newFriendsKicks, object additionalData = null)
		{
			// The dictionary is replaced by the caller's instance, not copied or merged.
			friendsKicks = newFriendsKicks;
		}

		public virtual void AddFriendKick(string friendID, int kicksCount)
		{
			// Adds to the friend's existing count, or starts one at kicksCount.
			if (friendsKicks.ContainsKey(friendID))
				friendsKicks[friendID] += kicksCount;
			else
				friendsKicks.Add(friendID, kicksCount);
		}
	}

	/// <summary>
	///     Данные стандартного Floor'а.
	/// </summary>
	public class FloorsData : FloorsDataPrototype
	{
		public FloorsData(int replaceID, Dictionary<string, int> friendsKicks)
		{
			type = typeof(FloorsData);
			this.replaceID = replaceID;
			this.friendsKicks = friendsKicks;
		}
	}

	/// <summary>
	///     Данные для mFloor'ов.
	/// </summary>
	public class MFloorsData : FloorsDataPrototype
	{
		public MFloorsData(int replaceID, Dictionary<string, int> friendsKicks)
		{
			type = typeof(MFloorsData);
			this.replaceID = replaceID;
			this.friendsKicks = friendsKicks;
		}
	}

	/// <summary>
	///     Данные для tFloor'ов. (Шахты)
	/// </summary>
	public class TFloorsData : FloorsDataPrototype
	{
		public object additionalData;

		public TFloorsData(int replaceID, Dictionary<string, int> friendsKicks, object additionalData)
		{
			type = typeof(TFloorsData);
			this.replaceID = replaceID;
			this.friendsKicks = friendsKicks;
			this.additionalData = additionalData;
		}

		/// <summary>
		///     Обновляет все данные.
		/// </summary>
		public override void UpdateData(Dictionary<string, int> newFriendsKicks, object newAdditionalData = null)
		{
			base.UpdateData(newFriendsKicks);
			additionalData = newAdditionalData;
		}

		public Dictionary<int, int> GetProgressDictionary()
		{
			// Returns null unless the payload actually holds a Dictionary<int, int>.
			return additionalData as Dictionary<int, int>;
		}
	}
}
