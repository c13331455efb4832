/*
 * Tracks pending server requests by a numeric string id and routes each completion to the
 * RequestComplete callback of its caller. StartRequest records a RequestData under the next id and
 * passes the action dictionary and controller data to a new DefaultCoroRequestHandler tagged with
 * the same id. It then subscribes to that handler's completion event. The completion handler finds
 * the record by id, stores the result, invokes the callback and removes the record from the list.
 */
using System.Collections.Generic;
using Networking.Data;
using System.Linq;
using UnityEngine;

public delegate void RequestComplete(Networking.Managers.RequestData requestData);

namespace Networking.Managers
{
    public class RequestManager
    {
        /// <summary>
        /// Created once in the static constructor, which the runtime runs before first use; the
        /// private constructor prevents any other instance.
        /// </summary>
        private static readonly RequestManager instance;

        static RequestManager()
        {
            instance = new RequestManager();
        }
        private RequestManager()
        {

        }

        public static RequestManager Instance
        {
            get { return instance; }
        }

        private List<RequestData> RequestList { get; set; } 

        /// <summary>
        /// A static counter that is never reset, so the first id is "1" and each later request gets
        /// the next number.
        /// </summary>
        private static int CurId { get; set; }

        /// <summary>
        /// Добавляет запрос в список
        /// </summary>
        /// <param name="callback">Функция обратного вызова</param>
        private void AddRequestToList(RequestComplete callback)
        {
            CurId++;
            // The list is created on first add; completion lookups only happen after an add, so it
            // exists by then.
            if (RequestList == null)
            {
                RequestList = new List<RequestData>();
            }
            RequestData requestData = new RequestData
                                          {
                                              Id = CurId.ToString(),
                                              RequestResult = null,
                                              Callback = callback
                                          };
            RequestList.Add(requestData);
        }

        /// <summary>
        /// Удаляет запрос из списка
        /// </summary>
        /// <param name="requestData">Запрос</param>
        private void DeleteRequestFromList(RequestData requestData)
        {
            if (RequestList != null && RequestList.Contains(requestData))
            {
                RequestList.Remove(requestData);
            }
            else
            {
                Debug.LogWarning("Missing requestData with Id:" + requestData.Id);
            }
        }

        /// <summary>
        /// Получает запрос в списке по Id
        /// </summary>
        /// <param name="id">Искомый Id</param>
        /// <returns>Запрос если найден либо null</returns>
        private RequestData GetRequestDataFromList(string id)
        {
            // Returns null when no pending request has the id.
            return RequestList.FirstOrDefault(request => request.Id == id);
        }

        public void StartRequest(Dictionary<string, string> actionDic, IControllerData contrData, RequestComplete callback)
        {
            // AddRequestToList increments CurId, so reading it right afterwards gives the id just
            // stored; the handler must be created after this call for the ids to match.
            AddRequestToList(callback);
            DefaultCoroRequestHandler coroHandler = new DefaultCoroRequestHandler(CurId.ToString());
            coroHandler.StartWebRequest(actionDic, contrData);
            coroHandler.CoroEventComplete += CoroRequestHandlerOnCoroEventComplete;
        }

        private void CoroRequestHandlerOnCoroEventComplete(CoroHandlerResultData result)
        {
            RequestData data = GetRequestDataFromList(result.Id);
            data.RequestResult = result.Result;
            // The callback sees the stored result before the record is removed from the list.
            data.Callback(data);
            DeleteRequestFromList(data);
        }



    }

    public class RequestData
    {
        public string Id { get; set; }
        public WebRequestResult RequestResult { get; set; }
        public RequestComplete Callback { get; set; }
    }
}
