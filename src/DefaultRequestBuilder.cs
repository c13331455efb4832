/*
 * Builds one server request for a unit and item. A factory is picked by controller name, and it
 * returns the action for the controller and action pair. The action turns the unit and item into a
 * string dictionary, which goes to the shared request manager along with the caller's callback.
 */
using System.Collections.Generic;
using Networking.Actions;
using Networking.Builders;
using Networking.Data;
using Networking.Factorys;
using Networking.Managers;

public class DefaultRequestBuilder : IRequestBuilder
{
	#region IRequestBuilder implementation

	public DefaultRequestBuilder ()
	{
	}

	public void CreateRequest (string controllerName, string actionName, Unit unit, IItemRequestData item, RequestComplete callback)
	{
		UnitRequestFactoryController factoryController = new UnitRequestFactoryController ();
		IFactoryAction factory = factoryController.CreateController (controllerName);

		IControllerData controllerData = new DefaultControllerData ()
		{
			ActionName = actionName,
			ControllerName = controllerName,
		};

		IAction action = factory.GetAction (controllerData);

		Dictionary<string,string> request = action.Request (controllerData, item, unit);

		RequestManager.Instance.StartRequest (request, controllerData, callback);
	}

	#endregion
}
