using System.Collections;
using EventDrivenCore;

/// <summary>
/// A production building; push notices about finished crafts are grouped by this type. A tap on a
/// free building opens ProductionWindow with its recipes (its "crafts" in the building data), which
/// starts it on one (StartWork: crafted is the unix time the product is ready, formulaId[0] the
/// recipe). The product is ready when the time is up; a tap then collects it into the stock.
/// </summary>
public class Building : Unit
{
	public override void OpenWindow()
	{
		if (WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
			return;
		if (needCollect)
			Collect(false);
		else if (crafted > 0)
			base.OpenWindow();
		else if (unitState == UnitState.Empty)
			WindowManager.instance.AddWindowToQueue<ProductionWindow>(WindowPriority.Normal, new Hashtable());
	}

	void Update()
	{
		if (crafted <= 0 || needCollect || unitState == UnitState.Initializing)
			return;
		if (crafted > UnixTime.instance.GetNowTime())
			unitState = UnitState.Product;
		else
		{
			Product();
			Push(PushTriggers.FinishProduct);
		}
	}

	/// <summary>The recipe's product goes into the stock and the building is free again.</summary>
	public override void Collect(bool isConstruct)
	{
		CraftingData.CraftData craft = DataUtility.craftingdata.GetCrafting(int.Parse(formulaId[0]));
		Stock.instance.Add(craft.outsid, craft.outcount);
		crafted = 0;
		if (unitData != null)
		{
			unitData.crafted = 0;
			unitData.craftformula = 0;
		}
		base.Collect(isConstruct);
	}
}
