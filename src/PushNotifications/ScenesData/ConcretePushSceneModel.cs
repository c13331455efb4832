/*
 * Serializable per-type record of the best push time in each world, keyed by WorldManager's
 * current world name. AddBestTime merges a new time into the current world's entry using the
 * type's min or max combiner. RemoveBestTime drops the current world's entry.
 * GetBestTimeForAllWorlds picks one value across worlds using the type's comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PushNotifications.ScenesData
{
	[Serializable]
	public class BestTimeWorldModel
	{
		public string WorldName;
		public int BestTime;

		public BestTimeWorldModel()
		{
		}

		public BestTimeWorldModel(int bestTime)
		{
			BestTime = bestTime;
			WorldName = GetWorldName();
		}

		public static string GetWorldName()
		{
			return WorldManager.instance.currentWorldName;
		}
	}

	[Serializable]
	public class ConcretePushSceneModel
	{
		public List<BestTimeWorldModel> WorldList;
		public NotificationType NotificationType;

		public ConcretePushSceneModel()
		{
		}

		public ConcretePushSceneModel(NotificationType notificationType)
		{
			NotificationType = notificationType;
			WorldList = new List<BestTimeWorldModel>();
		}

		private BestTimeWorldModel CreateBestTimeWorldModel(int bestTime)
		{
			BestTimeWorldModel model = new BestTimeWorldModel(bestTime);
			WorldList.Add(model);
			return model;
		}

		/// <summary>
		/// Returns the first entry whose name matches the current world. If there is none, it
		/// creates and stores one holding bestTime, or returns null when needCreate is false.
		/// </summary>
		private BestTimeWorldModel TryGetBestTimeWorldModel(int bestTime = 0, bool needCreate = true)
		{
			string curSceneName = BestTimeWorldModel.GetWorldName();

			foreach (BestTimeWorldModel bestTimeWorldModel in WorldList.Where(bestTimeWorldModel => bestTimeWorldModel.WorldName == curSceneName))
			{
				return bestTimeWorldModel;
			}

			if (!needCreate)
			{
				return null;
			}

			BestTimeWorldModel newModel = CreateBestTimeWorldModel(bestTime);
			return newModel;
		}

		public void AddBestTime(int bestTime)
		{
			// A newly created entry already holds bestTime, so merging it with itself changes
			// nothing. For an existing entry of 500 and a new time of 300, Min stores 300 and Max
			// keeps 500.
			BestTimeWorldModel world = TryGetBestTimeWorldModel(bestTime);
			ChooseBestTime alghoritm = NotificationType.GetAlghoritm();
			int choosed = alghoritm(world.BestTime, bestTime);
			if (choosed != world.BestTime)
			{
				world.BestTime = choosed;
			}
		}

		public void RemoveBestTime()
		{
			BestTimeWorldModel world = TryGetBestTimeWorldModel(needCreate: false);
			if (world == null)
			{
				return;
			}

			WorldList.Remove(world);
		}

		public int GetBestTimeForAllWorlds()
		{
			List<int> bestTimeInAllWorlds = WorldList.Select(curWorld => curWorld.BestTime).ToList();

			// With no worlds this returns 0, which StartPushesData turns into a negative delay and
			// then skips.
			if (bestTimeInAllWorlds.Count == 0)
			{
				return 0;
			}

			// Sorts a separate list, so WorldList order is untouched. Min sorts ascending and Max
			// descending. Special types get a null comparer, which defaults to ascending, so they
			// take the smallest value.
			IComparer<int> comparer = NotificationType.GetComparerWorlds();
			bestTimeInAllWorlds.Sort(comparer);

			return bestTimeInAllWorlds[0];
		}
	}
}
