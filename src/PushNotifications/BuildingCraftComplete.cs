/*
 * Singleton push filter that keeps only units whose current recipe still has at least 1800 seconds
 * left. Units finishing sooner are dropped, and the kept units come back in a new list in input
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace PushNotifications
{
	public class BuildingCraftComplete : IPushConditional
	{
		private const int RecipeTimeBlocked = 1800;
		private static readonly BuildingCraftComplete instance;

		static BuildingCraftComplete()
		{
			instance = new BuildingCraftComplete();
		}

		private BuildingCraftComplete()
		{
		}

		public static BuildingCraftComplete Instance
		{
			get{ return instance; }
		}

		public List<Unit> UpdateListWithConditions(List<Unit> unitList)
		{
			return unitList
				.Select(unit => new { unit, timeLefted = unit.GetLeftTimeForCurrentRecipe() })
				.Where(a => a.timeLefted >= RecipeTimeBlocked)
				.Select(a => a.unit)
					.ToList();
		}
	}
}
