namespace Networking.Factorys
{
	/// <summary>
	/// Picks the action factory of a controller by its name.
	/// </summary>
	public interface IFactoryController
	{
		IFactoryAction CreateController(string controllerName);
	}
}
