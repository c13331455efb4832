using System.Collections.Generic;
using Networking.Data;

namespace Networking.Actions
{
	/// <summary>
	/// Builds the fields of one action's request for a unit and an item.
	/// </summary>
	public interface IAction
	{
		Dictionary<string, string> Request(IControllerData controllerData, IItemRequestData requestData, Unit unit);
	}
}
