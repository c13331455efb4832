/*
 * Resolves the "mkick" action of the Floors controller to FloorMKickAction, which builds a request
 * parameter dictionary. The parameters are the current user and world ids, the unit's replace id
 * and sid, and the MId from DefaultItemRequestData. MkickData holds those five values and turns
 * them into a dictionary keyed by the server field names from ServerFieldsManager. Any other
 * action name, or data of the wrong type, logs a warning and yields null, so callers must handle a
 * null action or dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

using Networking.Actions;
using Networking.Data;
using Networking.Factorys;
using Networking.Managers;

public class MkickData : IActionData
{
	public string UId { get; set; }
	public string WId { get; set; }
	public string SId { get; set; }
	public string Id { get; set; }
	public string MId { get; set; }

    /// <summary>
    /// An explicit interface implementation, callable only through an IActionData reference, which
    /// is why GetActionData casts before calling it; the collection initializer uses Add, so two
    /// equal field names from ServerFieldsManager would throw.
    /// </summary>
    Dictionary<string, string> IActionData.GetDictionary()
    {
        return new Dictionary<string, string>()
                      {
                          { ServerFieldsManager.Instance.UIdName, UId },
                          { ServerFieldsManager.Instance.WIdName, WId },
                          { ServerFieldsManager.Instance.SIdName, SId},
                          { ServerFieldsManager.Instance.IdName, Id},
                          { ServerFieldsManager.Instance.MIdName, MId},
                      };
    }
}

public class FloorsFactoryActions : IFactoryAction
{
    public IAction GetAction(IControllerData data)
    {
        DefaultControllerData controllerData = data as DefaultControllerData;
        if (controllerData != null)
        {
            string action = controllerData.ActionName;
            // The match is exact and case-sensitive, so only the lowercase "mkick" returns an
            // action.
            switch (action)
            {
                case "mkick":
                    return new FloorMKickAction();
                default:
                    Debug.LogWarning("Missing IAction with action:" + action );
                    break;
            }
        }
        else
        {
            Debug.Log("Missing ControllerData implement");
        }
        return null;

    }
}

public class FloorMKickAction : IAction
{
    public Networking.Data.IActionData ActionData;

    public FloorMKickAction()
    {
                
    }

    /// <summary>
    /// Builds the parameter dictionary from RequestDataManager's user and world ids, the unit's
    /// replace id and sid, and the request's MId; it returns null when requestData is not
    /// DefaultItemRequestData.
    /// </summary>
    private static Dictionary<string, string> GetActionData(IItemRequestData requestData, Unit unit)
    {
        DefaultItemRequestData controllerData = requestData as DefaultItemRequestData;
        if (controllerData != null)
        {
            
            MkickData mkickData = new MkickData
                                      {
                                         UId = RequestDataManager.Instance.UserId,
                                         Id = RequestDataManager.Instance.GetReplaceId(unit),
                                         SId = RequestDataManager.Instance.GetSidId(unit),
                                         WId = RequestDataManager.Instance.WorldId,
                                         MId = controllerData.MId
                                                 
                                      };
            
            return ((IActionData)mkickData).GetDictionary();
        }
        Debug.LogWarning("requestData is not DefaultItemRequestData");
        return null;
    }

    /// <summary>
    /// The controller data is only checked for its type here; the parameters themselves come
    /// entirely from requestData and the unit.
    /// </summary>
    Dictionary<string, string> IAction.Request(IControllerData controllerData, IItemRequestData requestData, Unit unit)
    {
        DefaultControllerData controllerData1 = controllerData as DefaultControllerData;
        if (controllerData1 != null)
        {
            Dictionary<string, string> requestItem = GetActionData(requestData, unit);
            return requestItem;
        }
        Debug.LogWarning("controllerData is not DefaultControllerData");
        return null;
    }
}
