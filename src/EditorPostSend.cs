#if UNITY_EDITOR
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class EditorPostSend : MonoBehaviour
{
    private int serverTime = 0;
    [ContextMenu("GetTime")]
    private void GetTime()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("ctr", "user");
        postData.Add("act", "time");
        postData.Add("uID", SystemInfo.deviceUniqueIdentifier);
        WebRequestResult result = WebRequestPost.StartSocketWebRequest(new Dictionary<string, string>()
        {
        {"ctr", "util"},
        {"act", "getInfo2"},
        {"uID", "1"},
        {"pass", "PASSWORD_PLACEHOLDER"},

        }, WebRequestPost.RouteType.NULL, null);
        StartCoroutine(CheckServerTimeWebRequestCoroutine(result));

    }
    private IEnumerator CheckServerTimeWebRequestCoroutine(WebRequestResult result)
    {
        while (!result.finish)
        {
            Debug.Log("Wait + " + WebRequestPost.WAIT);
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        }
        string resultString = result.resultString;
        Debug.LogError(resultString);
        if (resultString == "ERROR")
        {
            yield break;
        }
        if (resultString != string.Empty)
        {
            Debug.LogError(resultString);
            LitJson.JsonData jsonResult = LitJson.JsonMapper.ToObject(resultString);
        }
        App.WriteFile("USERS_REQUEST", resultString);
        Debug.LogError("serverTime " + serverTime);
    }

}


#endif
