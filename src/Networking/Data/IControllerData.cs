namespace Networking.Data
{
	/// <summary>
	/// Names the controller and action of a request; DefaultControllerData is the one kind sent.
	/// </summary>
	public interface IControllerData
	{
	}
}
