/*
 * Central mapping from each NotificationType to its scheduling behaviour. This covers an algorithm
 * kind that drives the best-time combiner and both comparers, the unit class, the push filter, the
 * visual category, and whether the type is timer-based (special). GetNotType works in reverse,
 * finding the type for a unit class by scanning the non-special types. Each switch throws
 * ArgumentOutOfRangeException for values outside its listed cases.
 */
using CustomLogger;
using Facebook.Unity;
using PushNotifications.ScenesData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PushNotifications
{
	public static class NotificationTypeExtension
	{
		/// <summary>
		/// Глобально изменить для конкретного типа можно здесь
		/// </summary>
		private static AlghoritmType GetAlghoritmType(this NotificationType type)
		{
			switch (type)
			{
				case NotificationType.HarvestComplete:
					return AlghoritmType.Max;
				case NotificationType.EnergyIsFull:
					return AlghoritmType.Min;
				case NotificationType.AnimalsReadyToCollect:
					return AlghoritmType.Max;
				case NotificationType.BuildingCraftComplete:
					return AlghoritmType.Min;
				case NotificationType.GoldenDecorComplete:
					return AlghoritmType.Min;
				case NotificationType.EveryDayBonus:
					return AlghoritmType.Null;
				case NotificationType.SixHoursLater:
					return AlghoritmType.Null;
				case NotificationType.ThreeDaysLater:
					return AlghoritmType.Null;
				case NotificationType.Null:
					return AlghoritmType.Null;
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}

		/// <summary>
		/// Объект, отвечающий за выбор времени пуша
		/// </summary>
		public static ChooseBestTime GetAlghoritm(this NotificationType type)
		{
			AlghoritmType alghoritmType = GetAlghoritmType(type);
			switch (alghoritmType)
			{
				case AlghoritmType.Min:
					return ChooseBestMinTime;
				case AlghoritmType.Max:
					return ChooseBestMaxTime;
				case AlghoritmType.Null:
					return ChooseBestMaxTime;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns null for the Null kind, which leaves the ordering to whatever default the
		/// caller's sort uses.
		/// </summary>
		public static IComparer<Unit> GetComparer(this NotificationType type)
		{
			AlghoritmType alghoritmType = GetAlghoritmType(type);
			switch (alghoritmType)
			{
				case AlghoritmType.Min:
					return new MinAlghoritmComparer();
				case AlghoritmType.Max:
					return new MaxAlghoritmComparer();
				case AlghoritmType.Null:
					return null;
				default:
					throw new ArgumentOutOfRangeException();
			}
		} 

		/// <summary>
		/// A null result here, passed to List&lt;int&gt;.Sort, falls back to the default ascending
		/// int order.
		/// </summary>
		public static IComparer<int> GetComparerWorlds(this NotificationType type)
		{
			AlghoritmType alghoritmType = GetAlghoritmType(type);
			switch (alghoritmType)
			{
				case AlghoritmType.Min:
					return new MinAlghoritmWorldsComparer();
				case AlghoritmType.Max:
					return new MaxAlghoritmWorldsComparer();
				case AlghoritmType.Null:
					return null;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Returns the larger value, and newBest on a tie. For example, (5, 9) gives 9.
		/// </summary>
		public static int ChooseBestMaxTime(int prevBest, int newBest)
		{
			return prevBest > newBest ? prevBest : newBest;
		}

		/// <summary>
		/// Returns the smaller value, and newBest on a tie. For example, (5, 9) gives 5.
		/// </summary>
		public static int ChooseBestMinTime(int prevBest, int newBest)
		{
			return prevBest < newBest ? prevBest : newBest;
		}

		/// <summary>
		/// True only for EveryDayBonus, SixHoursLater and ThreeDaysLater. These types have no unit
		/// class and are scheduled from fixed timers instead of unit state.
		/// </summary>
		public static bool IsSpecial(this NotificationType type)
		{
			bool ret = false;
			switch (type)
			{
				case NotificationType.HarvestComplete:
					break;
				case NotificationType.EnergyIsFull:
					break;
				case NotificationType.AnimalsReadyToCollect:
					break;
				case NotificationType.BuildingCraftComplete:
					break;
				case NotificationType.GoldenDecorComplete:
					break;
				case NotificationType.EveryDayBonus:
					ret = true;
					break;
				case NotificationType.SixHoursLater:
					ret = true;
					break;
				case NotificationType.ThreeDaysLater:
					ret = true;
					break;
				case NotificationType.Null:
					break;
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
			return ret;
		}

		/// <summary>
		/// The special types and Null keep the base Unit type. GetNotType relies on this match to
		/// resolve a Unit argument.
		/// </summary>
		public static Type GetUnitType(this NotificationType type)
		{
			Type ret = typeof(Unit);
			switch (type)
			{
				case NotificationType.HarvestComplete:
					ret = typeof(FieldTile);
					break;
				case NotificationType.EnergyIsFull:
					ret = typeof(Mining);
					break;
				case NotificationType.AnimalsReadyToCollect:
					ret = typeof(Animal);
					break;
				case NotificationType.BuildingCraftComplete:
					ret = typeof(Building);
					break;
				case NotificationType.GoldenDecorComplete:
					ret = typeof(Golden);
					break;
				case NotificationType.EveryDayBonus:
					break;
				case NotificationType.SixHoursLater:
					break;
				case NotificationType.ThreeDaysLater:
					break;
				case NotificationType.Null:
					break;
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}

			return ret;
		}

		/// <summary>
		/// The special types and Null have no filter. They return null after logging a warning, so
		/// callers must handle null.
		/// </summary>
		private static IPushConditional GetPushConditional(NotificationType unitType)
		{
			IPushConditional ret = null;

			switch (unitType)
			{
				case NotificationType.HarvestComplete:
					ret = DefaultPushConditional.Instance;
					break;
				case NotificationType.EnergyIsFull:
					ret = MiningPushConditionals.Instance;
					break;
				case NotificationType.AnimalsReadyToCollect:
					ret = DefaultPushConditional.Instance;
					break;
				case NotificationType.BuildingCraftComplete:
					ret = BuildingCraftComplete.Instance;
					break;
				case NotificationType.GoldenDecorComplete:
					ret = DecorPushConditionals.Instance;
					break;
				case NotificationType.EveryDayBonus:
					break;
				case NotificationType.SixHoursLater:
					break;
				case NotificationType.ThreeDaysLater:
					break;
				case NotificationType.Null:
					break;
				default:
					throw new ArgumentOutOfRangeException("unitType", unitType, null);
			}

			if (ret == null)
			{
				DebugLogger.Warning(null, "Add your PushCondinitonal Here");
			}
			
			return ret;
		}

		/// <summary>
		/// GoldenDecorComplete shows under Etc, and all three special types share EveryDay. These
		/// categories are what the disabled list in StartPushesData stores.
		/// </summary>
		public static VisualNotificationType GetVisualType(this NotificationType type)
		{
			switch (type)
			{
				case NotificationType.HarvestComplete:
					return VisualNotificationType.Harvest;
				case NotificationType.EnergyIsFull:
					return VisualNotificationType.Mining;
				case NotificationType.AnimalsReadyToCollect:
					return VisualNotificationType.Animals;
				case NotificationType.BuildingCraftComplete:
					return VisualNotificationType.Building;
				case NotificationType.GoldenDecorComplete:
					return VisualNotificationType.Etc;
				case NotificationType.EveryDayBonus:
					return VisualNotificationType.EveryDay;
				case NotificationType.SixHoursLater:
					return VisualNotificationType.EveryDay;
				case NotificationType.ThreeDaysLater:
					return VisualNotificationType.EveryDay;
				case NotificationType.Null:
					return VisualNotificationType.None;
				default:
					throw new ArgumentOutOfRangeException("type", type, null);
			}
		}

		/// <summary>
		/// Resolves a filter from a unit class. For example, T = Building maps to
		/// BuildingCraftComplete and then to its singleton filter. A T with no match resolves to
		/// Null, so the result is null.
		/// </summary>
		public static IPushConditional GetPushConditional<T>() where T : Unit
		{
			NotificationType neededType = GetNotType<T>();

			
			return GetPushConditional(neededType);
		}

		/// <summary>
		/// Matches on exact Type equality, so a subclass of Building does not match Building. The
		/// first match in Enum.GetValues order wins. Null is non-special and its unit type is Unit,
		/// so T = Unit resolves to Null either way.
		/// </summary>
		public static NotificationType GetNotType<T>() where T : Unit
		{
			List<NotificationType> allUnitTypes = GetSpecialListTypes(false);
			Type unitType = typeof (T);

			foreach (NotificationType curType in allUnitTypes)
			{
				Type iterUnitType = GetUnitType(curType);
				if (iterUnitType == unitType)
				{
					return curType;
				}
			}

			return NotificationType.Null;
		}

		/// <summary>
		/// Passing false gives the unit-based types plus Null; passing true gives the three
		/// timer-based types.
		/// </summary>
		public static List<NotificationType> GetSpecialListTypes(bool special)
		{
			IEnumerable<NotificationType> allUnitTypes = ((NotificationType[]) Enum.GetValues(typeof(NotificationType))).Cast<NotificationType>();
			IList<NotificationType> unitTypes = allUnitTypes as IList<NotificationType> ?? allUnitTypes.ToList();
			return unitTypes.Where(notType => notType.IsSpecial() == special).ToList();
		}
	}
}
