using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The gifts friends send the player, through the game server: the list of waiting gifts
/// (data.json.gifts: gift id -> {from, sID, count}), taking them (grab) and sending one. Each
/// answer of the server is told by an event (OnTake for the list, OnGrab, OnSend); a request that
/// fails is logged and tells nothing.
/// </summary>
public class GiftManager : MonoBehaviour
{
    private static GiftManager _instance;

    public static event Action<string> OnTake;
    public static event Action<string> OnGrab;
    public static event Action<string> OnSend;

    // gift id -> sid of the waiting gifts, as the last list gave them
    public Dictionary<string, int> gifts = new Dictionary<string, int>();
    // how many gifts wait, for the counter on the gifts button
    public int GiftCount;

    public static GiftManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<GiftManager>();
                if (!_instance)
                    _instance = new GameObject("GiftManager").AddComponent<GiftManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The waiting gifts as last listed.
    /// </summary>
    public Dictionary<string, int> LoadGifts()
    {
        return gifts;
    }

    public void GetGiftsList()
    {
        Send("list", null, answer =>
        {
            ReadGifts(answer);
            Raise(OnTake, answer);
        });
    }

    /// <summary>
    /// Takes every waiting gift; the list empties once the handlers have read it.
    /// </summary>
    public void GrabGifts()
    {
        Send("grab", null, answer =>
        {
            Raise(OnGrab, answer);
            gifts.Clear();
            GiftCount = 0;
        });
    }

    public void SendGifts(string friendId, int sid)
    {
        Send("send", new Dictionary<string, string> { { "fID", friendId }, { "sID", sid.ToString() } }, answer => Raise(OnSend, answer));
    }

    private void ReadGifts(string answer)
    {
        gifts.Clear();
        JsonData data;
        try
        {
            data = JsonMapper.ToObject(answer);
        }
        catch (Exception e)
        {
            Debug.LogWarning("GiftManager: the gifts list does not read: " + e.Message);
            GiftCount = 0;
            return;
        }
        if (data.Keys.Contains("data") && data["data"].Keys.Contains("json") && data["data"]["json"].Keys.Contains("gifts"))
        {
            JsonData list = data["data"]["json"]["gifts"];
            foreach (string giftId in list.Keys)
            {
                if (list[giftId].IsObject && list[giftId].Keys.Contains("sID"))
                    gifts[giftId] = int.Parse(list[giftId]["sID"].ToString());
            }
        }
        GiftCount = gifts.Count;
    }

    private void Send(string act, Dictionary<string, string> fields, Action<string> onAnswer)
    {
        Dictionary<string, string> request = new Dictionary<string, string>
        {
            {"ctr", "gift"},
            {"act", act},
            {"uID", User.StaticUserID}
        };
        if (fields != null)
        {
            foreach (KeyValuePair<string, string> field in fields)
                request.Add(field.Key, field.Value);
        }
        StartCoroutine(WaitAnswer(WebRequestPost.StartSocketWebRequest(request, WebRequestPost.RouteType.NULL), act, onAnswer));
    }

    private IEnumerator WaitAnswer(WebRequestResult result, string act, Action<string> onAnswer)
    {
        while (!result.finish)
            yield return new WaitForSeconds(WebRequestPost.WAIT);
        if (result.resultString == "ERROR" || result.resultString == string.Empty)
        {
            Debug.LogWarning("GiftManager: gift " + act + " failed");
            yield break;
        }
        onAnswer(result.resultString);
    }

    private static void Raise(Action<string> handler, string answer)
    {
        if (handler != null)
            handler(answer);
    }
}
