using Networking.Actions;
using Networking.Data;

namespace Networking.Factorys
{
	/// <summary>
	/// Picks the action of one controller by the action name in the controller data.
	/// </summary>
	public interface IFactoryAction
	{
		IAction GetAction(IControllerData data);
	}
}
