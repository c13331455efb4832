using Networking.Data;

namespace Networking.Builders
{
	/// <summary>
	/// Builds a unit's request for a controller and action, and sends it; the callback gets the reply.
	/// </summary>
	public interface IRequestBuilder
	{
		void CreateRequest(string controllerName, string actionName, Unit unit, IItemRequestData item, RequestComplete callback);
	}
}
