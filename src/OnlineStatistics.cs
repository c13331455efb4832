/*
 * Sends a periodic "user online" request. A coroutine counts _timeLeft down once per second, sends
 * the request, waits for it to finish, then starts the countdown again. The first send comes after
 * the serialized _timeLeft. Later sends come after 300 seconds, or after 60 following an error.
 * Time spent paused is taken off the countdown once the server time syncs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnlineStatistics : MonoBehaviour {


    [SerializeField]
    int _timeLeft = 20;

    const int DefaultTime = 300;

    bool _isStarted;
    Dictionary<string, string> _requestOnline;
    int _lastPauseTime;

    public void StartSaveStatistics()
    {
        // Guards against starting a second countdown loop.
        if (_isStarted)
            return;

        StartCheckOnline();
    }

    void StartCheckOnline()
    {
        _isStarted = true;

            var requestOnline = new Dictionary<string, string>()
            {
                {"ctr", "user"},
                {"act", "online"},
                {"uID", User.StaticUserID}, 
                {"platform", StatisticsCollector.GetPlatform()}
            };
            _requestOnline = requestOnline;

            StartCoroutine(SendOnlineWebRequestCoro());
    }
    IEnumerator SendOnlineWebRequestCoro()
    {
        while (_timeLeft > 0)
        {
            yield return new WaitForSeconds(1);
            _timeLeft--;
        }
        // _timeLeft is reset here, but the completion handler overwrites it once the request
        // finishes.
        OnlineUserWebRequest();
        _timeLeft = DefaultTime;
    }

    void OnlineUserWebRequest()
    {
       var webRequestResult = WebRequestPost.StartSocketWebRequest(_requestOnline, WebRequestPost.RouteType.NULL, null);
        StartCoroutine(WaitWebRequestCoro(webRequestResult));
    }

    IEnumerator WaitWebRequestCoro(WebRequestResult res)
    {

     
        // Polls every WebRequestPost.WAIT seconds until the result reports finish.
        while (!res.finish)
        {
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        WebRequestPost_RequestComplete(null, res);
    } 

    private void WebRequestPost_RequestComplete(object sender, WebRequestResult e)
    {
        // Example: an "ERROR" result waits 60 seconds before the next send; any other result waits
        // 300.
        _timeLeft = e.resultString == "ERROR" ? 60 : DefaultTime;
        StartCoroutine(SendOnlineWebRequestCoro());
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Records when the pause began and drops the handler, so a sync during the pause does
            // nothing.
            _lastPauseTime = UnixTime.instance.GetNowTime();
            UnixTime.OnServerTimeSync -= LoadDifference;

        }
        else
        {
            // On resume, the paused time is applied only after the next server time sync.
            UnixTime.OnServerTimeSync += LoadDifference;
        }
    }

    void LoadDifference()
    {
        int nowTime = UnixTime.instance.GetNowTime();
        int different = nowTime - _lastPauseTime;

        if (different > 0)
        {
            // Example: with 250 seconds left and 100 paused, the countdown becomes 150. With 400
            // paused it becomes max(1, -150) = 1, so a send follows about a second later.
            _timeLeft = Mathf.Max(1, _timeLeft - different);
        }
        else
        {
            _lastPauseTime = UnixTime.instance.GetNowTime();
        }
        UnixTime.OnServerTimeSync -= LoadDifference;
    }
}
