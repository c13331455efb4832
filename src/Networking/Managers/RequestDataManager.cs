/*
 * Eagerly created singleton that supplies values for request fields. The user id comes from User,
 * and the world id is the name of the currently active scene, read on every access. The unit's sid
 * and replace id come from the unit, and the mID comes from the item data. When the unit has no
 * Replace or the item is not DefaultItemRequestData, the lookup logs a warning and returns an
 * empty string.
 */
using UnityEngine.SceneManagement;

namespace Networking.Managers
{
	public class RequestDataManager
	{
		private static readonly RequestDataManager instance;

		static RequestDataManager()
		{
			instance = new RequestDataManager();
		}

		private RequestDataManager()
		{
		}

		public static RequestDataManager Instance
		{
			get{ return instance; }
		}

		public string UserId
		{
			get{ return User.instance.userID; }
		}

		public string WorldId
		{
			get{ return SceneManager.GetActiveScene().name; }
		}

		public string GetSidId(Unit unit)
		{
			return unit.sid;
		}

		public string GetReplaceId(Unit unit)
		{

			Replace replace = unit.replace;

			if (replace != null)
				return replace.id.ToString();
			else
				UnityEngine.Debug.LogWarning("Missing Replace Component in unit:" + unit.name);

			return string.Empty;
		}

		public string GetMid(Data.IItemRequestData itemData)
		{
			DefaultItemRequestData defaultItem = itemData as DefaultItemRequestData;

			if (defaultItem != null)
			{
				DefaultItemRequestData item = defaultItem;
				return item.MId;
			}
			else
				UnityEngine.Debug.LogWarning("itemData is not DefaultItemRequestData");

			return string.Empty;
		}
	}

}
