using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The connection: a quick look at the device's network, a full check that the game server
/// answers, and form posts to the server through WWW. Kept across scene loads.
/// </summary>
public class NetworkManager : MonoBehaviour
{
	private static NetworkManager _instance;

	private bool internetConnected;

	/// <summary>
	/// Raised each time a check finds no connection.
	/// </summary>
	public static event Action OnNoInternetFound;

	/// <summary>
	/// Found in the scene, or made on first use.
	/// </summary>
	public static NetworkManager instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<NetworkManager>();
				if (!_instance)
				{
					GameObject go = new GameObject("NetworkManager");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<NetworkManager>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Asks the device only, without a request: false when it has no network at all.
	/// </summary>
	public static bool checkInternetQuick()
	{
		bool reachable = Application.internetReachability != NetworkReachability.NotReachable;
		if (!reachable)
			NoInternetFound();
		return reachable;
	}

	/// <summary>
	/// Asks the game server. Any answer, an error status too, shows the connection works; the result
	/// is read afterwards with IsInternetConnected.
	/// </summary>
	public IEnumerator CheckInternet()
	{
		internetConnected = false;
		if (!checkInternetQuick())
			yield break;

		WWW www = new WWW(WebRequestPost.ServerUrl);
		yield return www;

		internetConnected = string.IsNullOrEmpty(www.error) || www.responseHeaders.ContainsKey("STATUS");
		if (!internetConnected)
			NoInternetFound();
	}

	public bool IsInternetConnected()
	{
		return internetConnected;
	}

	/// <summary>
	/// Posts the fields as a form to the game server; yield the WWW to wait for the answer.
	/// </summary>
	public WWW POST(Dictionary<string, string> request)
	{
		WWWForm form = new WWWForm();
		foreach (KeyValuePair<string, string> field in request)
			form.AddField(field.Key, field.Value);
		return new WWW(WebRequestPost.ServerUrl, form);
	}

	private static void NoInternetFound()
	{
		Action handler = OnNoInternetFound;
		if (handler != null)
			handler();
	}
}
