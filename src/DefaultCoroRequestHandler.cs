/*
 * Links one socket web request to a completion event tagged with an id. StartWebRequest writes the
 * controller and action names from DefaultControllerData into the given dictionary and starts the
 * request through WebRequestPost. It then creates a new GameObject carrying a CoroWaiting
 * component, which polls for the result. When that completes, the result is paired with this
 * handler's id in CoroHandlerResultData and raised through CoroEventComplete, which RequestManager
 * uses to find the matching pending request.
 */
using System.Collections.Generic;
using Networking.Handlers;
using Networking.Managers;
using UnityEngine;
using Networking.Data;

/// <summary>
/// Pairs a finished result with the id of the handler that ran it, so one listener can tell
/// concurrent requests apart.
/// </summary>
public class CoroHandlerResultData
{
    public string Id { get; set; }
    public WebRequestResult Result { get; set; }

}

public class DefaultCoroRequestHandler : ICoroRequestHandler
{
    public delegate void DefaultCoroRequestHandlerComplete(CoroHandlerResultData result);

    public event DefaultCoroRequestHandlerComplete CoroEventComplete;

    private readonly string _id;

    public DefaultCoroRequestHandler(string id)
    {
        _id = id;
    }

    public void StartWebRequest(Dictionary<string, string> actionDic, IControllerData controllerData)
    {
        // No copy is made: the two names are added to the caller's own dictionary, and
        // Dictionary.Add throws if either key is already present.
        Dictionary<string, string> webRequestDic = actionDic;
        DefaultControllerData defaultData = controllerData as DefaultControllerData;
        if (defaultData != null)
        {
            webRequestDic.Add(ServerFieldsManager.Instance.ActionName, defaultData.ActionName);
            webRequestDic.Add(ServerFieldsManager.Instance.ControllerName, defaultData.ControllerName);
            WebRequestResult result = WebRequestPost.StartSocketWebRequest(webRequestDic, WebRequestPost.RouteType.NULL, null);

            // The handler is not a MonoBehaviour, so a new GameObject with a CoroWaiting component
            // is created for each request to run the polling coroutine.
            var pg = new GameObject();
            var cw = pg.AddComponent<CoroWaiting>();
            var coro = cw.TrySentDataWebRequestCoro(result);
            cw.StartCoroutine(coro);
            cw.CoroEventComplete += CoroWaitingOnCoroEventComplete;
        }
        else
        {
            Debug.LogWarning("controllerData is not DefaultControllerData");
        }
    }

    private void CoroWaitingOnCoroEventComplete(WebRequestResult result)
    {
        Debug.Log("CoroWaitingOnCoroEventComplete result:" + result);
        CoroHandlerResultData data = new CoroHandlerResultData
                                         {
                                             Id = _id,
                                             Result = result
                                         };
        OnCoroEventComplete(data);
    }

    protected virtual void OnCoroEventComplete(CoroHandlerResultData result)
    {
        DefaultCoroRequestHandlerComplete handler = CoroEventComplete;
        if (handler != null) handler(result);
    }
}
