/*
 * Sends a statistics request to the server for each quest the quest manager reports as completed,
 * while collection is on. Initialize subscribes to the completion event and turns collection on.
 * Each completion builds a flat string dictionary with the user id, the quest id and a JSON block
 * holding finish time and user level, then posts it through the socket web request. The reply is
 * parsed only so that errors can be logged. StartCollect and StopCollect flip a flag that gates
 * sending but leave the subscription in place.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class QuestStatisticCollector : IStatisticCollector {

    private bool needCollect;
    private const string controller = "sync";
    private const string action = "quest";

    public void Initialize() {
        PrepareObserveQuests();
    }

    private void PrepareObserveQuests() {
        // The handler is an anonymous lambda with no stored reference, so it cannot be
        // unsubscribed. StopCollect only silences it.
        QuestManager.QuestCompleteEvent += (sender, args) => { OnQuestComplete(args); };
        StartCollect();
    }

    private void OnQuestComplete(QuestEventArgs questArgs) {
        if (!needCollect) {
            return;
        }
        var requestData = GenerateRequest(questArgs);
        SendData(requestData);
    }

    private Dictionary<string, string> GenerateRequest(QuestEventArgs questArgs) {

        var questFinishData = new Dictionary<string, int> {
            {"finished", UnixTime.instance.GetNowTime()},
            {"level", User.instance.userLevel},
        };

        var requestData = new Dictionary<string, string> {
            {"ctr", controller},
            {"act", action},
            {"uID", User.instance.userID},
            {"qID", questArgs.QuestID.ToString()},
            {"qData", JsonMapper.ToJson(questFinishData)},
        };
        return requestData;
    }

    private string CreateJsonString(object obj) {
        return JsonMapper.ToJson(obj);
    }

    private void SendData(Dictionary<string, string> requestData) {
        WebRequestResult webRequestResult = WebRequestPost.StartSocketWebRequest(requestData, WebRequestPost.RouteType.NULL, SendWaitAnswer);
    }

    /// <summary>
     /// прием статистики (не обязательно)
        /// </summary>
        /// <param name="obj"></param>
    private void SendWaitAnswer(object obj) {
        var result = (WebRequestPost.WebRequestCallBackResult) obj;
        var resultStr = result.ResultString;
        ParseAnswerData(resultStr);
    }

    private void ParseAnswerData(string answer) {
        try {
            var answerJson = JsonMapper.ToObject(answer);
            // A reply whose error field is not "0" is logged. A reply that fails to parse as JSON
            // throws, and the catch logs it instead.
            var hasError = answerJson["error"].ToString() != "0";
            if (hasError) {
                Debug.Log("Callback string\n" + answer);
            }
        }
        catch {
            Debug.Log("Error\n" + answer);
        }
    }

    public void StartCollect() {
        needCollect = true;
    }

    public void StopCollect() {
        needCollect = false;
    }
}
