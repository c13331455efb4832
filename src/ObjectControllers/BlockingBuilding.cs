using System.Collections.Generic;
using Observable;

namespace ObjectControllers
{
	/// <summary>
	/// Keeps a unit in its place while it produces: it can't be picked up to be moved until its
	/// product is finished.
	/// </summary>
	public class BlockingBuilding : IObserver
	{
		public void HandleEvent(Unit unit, UnitEventType type)
		{
			unit.replace.isStatic = type == UnitEventType.StartProduct;
		}

		public IList<UnitEventType> GetListForSubscribe()
		{
			return UnitEventExtension.GetProductList();
		}

		public bool CheckForSkip(Unit unit, UnitEventType type)
		{
			return unit == null || unit.replace == null;
		}
	}
}
