using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using PushNotifications.DevicePush;
using PushNotifications.PushData;
using PushNotifications.ScenesData;
using SaveManagerNamespace;
using UnityEngine;

namespace PushNotifications
{
	/// <summary>
	/// Keeps the device's reminders in step with the units' work. When a unit starts or finishes a
	/// product, the reminder time of its kind in this world is worked out again from the units of that
	/// kind still at work (filtered by the kind's conditional, picked by its algorithm: the earliest or
	/// the latest finish), kept in the PushData pref, and the device's reminders are scheduled anew.
	/// </summary>
	public static class PushManager
	{
		public enum UpdateProductEnum
		{
			AddNewProduct,
			RemoveOldProduct
		}

		private static readonly MethodInfo updateKind = typeof(PushManager).GetMethod("UpdateKind", BindingFlags.NonPublic | BindingFlags.Static);

		/// <summary>
		/// Reads the worlds' reminder times. The game is open again, so the reminders scheduled for
		/// the time away are cleared from the device.
		/// </summary>
		public static void LoadDataFromPrefs()
		{
			string saved = PrefsManager.GetObj(PrefsTypes.PushData).ToString();
			PushesScenesData.GetInstance().AllPushesList = saved == string.Empty
				? new List<ConcretePushSceneModel>()
				: JsonConvert.DeserializeObject<List<ConcretePushSceneModel>>(saved);
			StartPushToDeviceManager.ClearAllNotifications();
		}

		public static void UpdateNot(Unit unit, UpdateProductEnum update)
		{
			// The kind is the unit's own class (NotificationTypeExtension matches exact types).
			updateKind.MakeGenericMethod(unit.GetType()).Invoke(null, new object[] { unit, update });
		}

		private static void UpdateKind<T>(T unit, UpdateProductEnum update) where T : Unit
		{
			NotificationType notType = NotificationTypeExtension.GetNotType<T>();
			IPushConditional conditional = NotificationTypeExtension.GetPushConditional<T>();
			if (notType == NotificationType.Null || conditional == null)
				return;

			ConcretePushSceneModel model = GetModel(notType);
			model.RemoveBestTime();
			List<Unit> working = Object.FindObjectsOfType<T>()
				.Where(u => u.unitState == Unit.UnitState.Product && !(update == UpdateProductEnum.RemoveOldProduct && u == unit))
				.Cast<Unit>().ToList();
			working = conditional.UpdateListWithConditions(working);
			if (working.Count > 0)
			{
				working.Sort(notType.GetComparer());
				// crafted is on the server's clock; StartPushesData subtracts the device's clock.
				model.AddBestTime(UnixTime.instance.GetNowTimeLocal() + working[0].crafted - UnixTime.instance.GetNowTime());
			}

			PrefsManager.SetObj(PrefsTypes.PushData, JsonConvert.SerializeObject(PushesScenesData.GetInstance().AllPushesList));
			ScheduleDevicePushes();
		}

		private static ConcretePushSceneModel GetModel(NotificationType notType)
		{
			List<ConcretePushSceneModel> all = PushesScenesData.GetInstance().AllPushesList;
			if (all == null)
				all = PushesScenesData.GetInstance().AllPushesList = new List<ConcretePushSceneModel>();
			ConcretePushSceneModel model = all.FirstOrDefault(m => m.NotificationType == notType);
			if (model == null)
			{
				model = new ConcretePushSceneModel(notType);
				all.Add(model);
			}
			return model;
		}

		private static void ScheduleDevicePushes()
		{
			StartPushToDeviceManager.ClearAllNotifications();
			StartPushesData.Instance.CreateData();
			foreach (ConcretePushModel push in StartPushesData.Instance.PushesList)
				StartPushToDeviceManager.StartDevicePush(push.NotificationType, push.BestTime);
		}
	}
}
