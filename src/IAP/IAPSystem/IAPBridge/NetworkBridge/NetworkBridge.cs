/*
 * Builds key/value requests for the in-app purchase server and sends them through
 * WebRequestPost.StartSocketWebRequest, raising an event when each reply arrives. The four
 * requests are the buy check, fetch all orders, consume, and error report. Each reply callback
 * gets a plain object, casts it to WebRequestCallBackResult and passes it to an event raiser.
 * NetworkBridgeHelper builds the dictionaries from "ctr", "act" and "uID". For buy and consume it
 * also adds a "data" entry: JSON serialized with Newtonsoft from the data classes below, then
 * passed through EncodeBaseString. The public field names of those classes become the JSON keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IAPSystem;
using IAPSystem.IapTypes;
using CustomLogger;
using LitJson;
using UnityEngine;

namespace IAP.IAPSystem.IAPBridge.NetworkBridge
{
    public class NetworkBridge : INetworkBridge
    {
        /// <summary>
        /// BuySendComplete gets the full callback result, GetAllOrdersComplete gets only its string
        /// form, and ConsumeFinish gets no data.
        /// </summary>
        public event Action<WebRequestPost.WebRequestCallBackResult> BuySendComplete;
        public event Action<string> GetAllOrdersComplete;
        public event Action ConsumeFinish;

        private void OnBuySendComplete(WebRequestPost.WebRequestCallBackResult requestCallBack)
        {
            DebugLogger.Log(this, "OnBuySendComplete: ");

            // The null check skips raising when nobody has subscribed, so a reply with no
            // listeners is only logged.
            if (BuySendComplete != null)
            {
                BuySendComplete(requestCallBack);
            }
        }


        private void OnGetAllOrdersComplete(WebRequestPost.WebRequestCallBackResult requestCallBack)
        {
            DebugLogger.Log(this, "OnGetAllOrdersComplete: ");

            if (GetAllOrdersComplete != null)
            {
                // Subscribers get the ToString text of the result, not the result object, so
                // anything they need must be read from that text.
                GetAllOrdersComplete(requestCallBack.ToString());
            }
        }

        /// <summary>
        /// The callback result is not passed on: consume subscribers learn only that the request
        /// finished.
        /// </summary>
        protected virtual void OnConsumeFinish(WebRequestPost.WebRequestCallBackResult requestCallBack)
        {
            DebugLogger.Log(this, "OnConsumeFinish: ");

            if (ConsumeFinish != null)
            {
                ConsumeFinish();
            }
        }

        private void SendBuyToLocalServerRequest(object obj)
        {
            DebugLogger.Log(this, "SendBuyToLocalServerRequest: ");

            // The reply comes in as object, so a value of any other type makes this cast throw
            // InvalidCastException.
            var requestCallBack = (WebRequestPost.WebRequestCallBackResult)obj;
            OnBuySendComplete(requestCallBack);
        }

        public int SendBuyToLocalServer(Dictionary<string, string> requestDictionary)
        {
            var requestResult = WebRequestPost.StartSocketWebRequest(requestDictionary,
                                                                     WebRequestPost.RouteType.NULL,
                                                                     SendBuyToLocalServerRequest);
            // The id is returned as soon as the request starts, before any reply, so the caller
            // can link the later BuySendComplete result to this request.
            return requestResult.id;
        }

        private void GetAllOrdersRequest(object obj)
        {
            var requestCallBack = (WebRequestPost.WebRequestCallBackResult)obj;
            OnGetAllOrdersComplete(requestCallBack);
        }

        public void GetAllOrders(Dictionary<string, string> requestDictionary)
        {
            WebRequestPost.StartSocketWebRequest(requestDictionary,
                                                 WebRequestPost.RouteType.NULL,
                                                 GetAllOrdersRequest);
        }

        private void SendConsumeToLocalServerRequest(object obj)
        {
            var requestCallBack = (WebRequestPost.WebRequestCallBackResult)obj;
            OnConsumeFinish(requestCallBack);
        }

        public void SendConsumeToLocalServer(Dictionary<string, string> requestDictionary)
        {
            WebRequestPost.StartSocketWebRequest(requestDictionary,
                                                 WebRequestPost.RouteType.NULL,
                                                 SendConsumeToLocalServerRequest);
        }

        /// <summary>
        /// Static, so it can report a setup failure without a bridge instance. It reads the user id
        /// and aka from SocialNetworking.instance, which must already exist, and always sends an
        /// empty email.
        /// </summary>
        public static void SendInitError(string message)
        {
            var requestDictionary = new Dictionary<string, string>
                                        {
                                            {"ctr", "user"},
                                            {"act", "report"},
                                            {"uID", SocialNetworking.instance.UserId},
                                            {"aka", SocialNetworking.instance.UserAka},
                                            {"email", string.Empty},
                                            {"msg", message},
                                            {"type", "System.Error.Iap"}
                                        };
            WebRequestPost.StartSocketWebRequest(requestDictionary, WebRequestPost.RouteType.NULL,
                                                 new MainThread.Function(SendInitErrorComplete));
        }

        static void SendInitErrorComplete(object parameter)
        {
            // Logs the reply as an error whatever it contains, so a successful report also appears
            // in the error log.
            Debug.LogError(parameter.ToString());
        }
    }

    /// <summary>
    /// Newtonsoft serializes the four public fields in declared order as JSON keys: ProductId,
    /// PurchaseToken, DeveloperPayload, OrderId.
    /// </summary>
    public class PurchaseData
    {
        public string ProductId;
        public string PurchaseToken;
        public string DeveloperPayload;
        public string OrderId;

        /// <summary>
        /// Reads the four same-named keys from LitJson data, so each key must be present and
        /// non-null for ToString to work.
        /// </summary>
        public PurchaseData(JsonData sourceData)
        {
            ProductId = sourceData["ProductId"].ToString();
            PurchaseToken = sourceData["PurchaseToken"].ToString();
            DeveloperPayload = sourceData["DeveloperPayload"].ToString();
            OrderId = sourceData["OrderId"].ToString();
        }

        public PurchaseData()
        {
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("ProductId: ");
            sb.Append(ProductId);
            sb.Append(" PurchaseToken: ");
            sb.Append(PurchaseToken);
            sb.Append(" DeveloperPayload: ");
            sb.Append(DeveloperPayload);
            sb.Append(" OrderId: ");
            sb.Append(OrderId);

            return sb.ToString();

        }
    }

    /// <summary>
    /// Wraps PurchaseData so the serialized JSON has a top-level "PurchaseData" object.
    /// </summary>
    public class RequestPurchaseData
    {
        public PurchaseData PurchaseData;

        public RequestPurchaseData()
        {
        }

        public override string ToString()
        {
            // A null PurchaseData joins as an empty string, giving "PurchaseData: ".
            return "PurchaseData: " + PurchaseData;
        }
    }

    /// <summary>
    /// Copies the price and placement fields of an OrderData for statistics; id, marketId and the
    /// type mapping source are not carried over.
    /// </summary>
    public class StatData
    {
        public string Pos;
        public string SubPos;
        public string Type;
        public double Cost;
        public string Currency;
        public int Bonus;

        public StatData(OrderData orderData)
        {
            Pos = orderData.pos;
            SubPos = orderData.subpos;
            Type = orderData.type;
            Cost = orderData.cost;
            Currency = orderData.currency;
            Bonus = orderData.bonus;
        }
    }

    public class ConsumeData
    {
        public string OrderId;
        public StatData StatisticsData;

        /// <summary>
        /// The order id comes from the store purchase, while the statistics come from the locally
        /// built OrderData.
        /// </summary>
        public ConsumeData(OrderData orderData, PurchaseData data)
        {
            OrderId = data.OrderId;
            StatisticsData = new StatData(orderData);
        }
    }

    public class ConsumeDataRequestData
    {
        public List<ConsumeData> ConsumeData;

        /// <summary>
        /// Single-order form: builds a one-element ConsumeData list.
        /// </summary>
        public ConsumeDataRequestData(OrderData orderData, PurchaseData data)
        {
            ConsumeData = new List<ConsumeData>();
            var addData = new ConsumeData(orderData, data);
            ConsumeData.Add(addData);
        }

        public ConsumeDataRequestData(IEnumerable<ConsumeData> orderDataList)
        {
            // ToList copies the sequence into a new list, so later changes to the source do not
            // change the request.
            ConsumeData = orderDataList.ToList();
        }
    }

    public static class NetworkBridgeHelper
    {
        /// <summary>
        /// Serializes OrderData to JSON. That string is then stored as a string value inside the
        /// outer purchase JSON, so it ends up escaped twice.
        /// </summary>
        private static string GetDeveloperPayload(IapItem iapItem)
        {
            var orderData = new OrderData(iapItem);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(orderData);
            return json;
        }

        /// <summary>
        /// Produces a "checkorder" request. The "data" value is the encoded form of JSON like
        /// {"PurchaseData":{"ProductId":"p","PurchaseToken":"t","DeveloperPayload":"{\"type\":...}","OrderId":"o"}}.
        /// </summary>
        public static Dictionary<string, string> GetLocalServeyBuyRequestDic(IapOrderItem orderItem, IapItem iapItem)
        {
            var requestData = new RequestPurchaseData();
            var purchaseData = new PurchaseData()
            {
                DeveloperPayload = GetDeveloperPayload(iapItem),
                OrderId = orderItem.OrderId,
                ProductId = orderItem.ProductId,
                PurchaseToken = orderItem.PurchaseToken
            };

            requestData.PurchaseData = purchaseData;
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(requestData);
            var encodedString = WebRequestPost.EncodeBaseString(json);

            var dict = new Dictionary<string, string>()
                           {
                               {"ctr", "orders"},
                               {"act", "checkorder"},
                               {"uID", User.StaticUserID},
                               {"data", encodedString}
                           };

            return dict;
        }

        /// <summary>
        /// Fetches every order for the current user; needs no "data" entry.
        /// </summary>
        public static Dictionary<string, string> GetAllOrders()
        {
            var dict = new Dictionary<string, string>()
                           {
                               {"ctr", "orders"},
                               {"act", "getorders"},
                               {"uID", User.StaticUserID},
                           };

            return dict;
        }

        /// <summary>
        /// Sends many consumes in one "localserverconsume" request. The raw JSON is logged before
        /// encoding, so the log shows the readable body.
        /// </summary>
        public static Dictionary<string, string> ConsumeOrders(IEnumerable<ConsumeData> orderDataList)
        {
            var requestData = new ConsumeDataRequestData(orderDataList);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(requestData);
            DebugLogger.Log(null, "requestData: " + json);
            var encodedString = WebRequestPost.EncodeBaseString(json);

            var dict = new Dictionary<string, string>()
                           {
                               {"ctr", "orders"},
                               {"act", "localserverconsume"},
                               {"uID", User.StaticUserID},
                               {"data", encodedString}
                           };

            return dict;
        }
    }
}
