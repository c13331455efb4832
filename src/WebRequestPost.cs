using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

/// <summary>
/// Posts form fields to the game server without holding the frame. The returned WebRequestResult
/// gets finish and the answer once the reply is in ("ERROR" when the post failed); callers poll it
/// every WAIT seconds. A callback, when given, runs on the main thread after a good reply, with a
/// WebRequestCallBackResult.
/// </summary>
public static class WebRequestPost
{
	public enum RouteType
	{
		NULL,
		STATISTICS
	}

	/// <summary>
	/// Seconds between two looks at a WebRequestResult.
	/// </summary>
	public const float WAIT = 0.1f;

	/// <summary>
	/// The game server's address, the setting GAME_SERVER_URL. The host points it at its server.
	/// </summary>
	public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://m.game.example/";

	private static int lastId;

	/// <summary>
	/// What a callback gets: the request's id and the server's answer.
	/// </summary>
	public class WebRequestCallBackResult
	{
		public int Id { get; private set; }
		public string ResultString { get; private set; }

		public WebRequestCallBackResult(WebRequestResult result)
		{
			Id = result.id;
			ResultString = result.resultString;
		}

		public override string ToString()
		{
			return ResultString;
		}
	}

	/// <summary>
	/// Statistics go to their own path on the game server; every other route to its address.
	/// </summary>
	private static string GetUrl(RouteType route)
	{
		return route == RouteType.STATISTICS ? ServerUrl + "statistics" : ServerUrl;
	}

	public static WebRequestResult StartSocketWebRequest(Dictionary<string, string> fields, RouteType route = RouteType.NULL, MainThread.Function callback = null)
	{
		WebRequestResult result = new WebRequestResult(++lastId);
		// The callback is handed over by the main thread's object, which must exist before the reply.
		if (callback != null)
			MainThread.Init();

		WebRequestObject requestObject = new WebRequestObject { result = result, callback = callback };
		foreach (KeyValuePair<string, string> field in fields)
		{
			if (requestObject.PostData.Length > 0)
				requestObject.PostData.Append('&');
			requestObject.PostData.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(field.Value ?? string.Empty));
		}

		try
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetUrl(route));
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			requestObject.workSocket = request;
			request.BeginGetRequestStream(GetRequestStreamCallback, requestObject);
		}
		catch (Exception e)
		{
			Finish(requestObject, null, e.Message);
		}
		return result;
	}

	public static string EncodeBaseString(string text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
	}

	private static void GetRequestStreamCallback(IAsyncResult asynchronousResult)
	{
		WebRequestObject requestObject = (WebRequestObject)asynchronousResult.AsyncState;
		try
		{
			using (Stream postStream = requestObject.workSocket.EndGetRequestStream(asynchronousResult))
			{
				byte[] byteArray = Encoding.UTF8.GetBytes(requestObject.PostData.ToString());
				postStream.Write(byteArray, 0, byteArray.Length);
			}
			requestObject.workSocket.BeginGetResponse(GetResponseCallback, requestObject);
		}
		catch (Exception e)
		{
			Finish(requestObject, null, e.Message);
		}
	}

	/// <summary>
	/// Any answer but 200, and any failure on the way, ends the request as "ERROR".
	/// </summary>
	private static void GetResponseCallback(IAsyncResult asynchronousResult)
	{
		WebRequestObject requestObject = (WebRequestObject)asynchronousResult.AsyncState;
		try
		{
			using (HttpWebResponse response = (HttpWebResponse)requestObject.workSocket.EndGetResponse(asynchronousResult))
			using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
			{
				string answer = readStream.ReadToEnd();
				if (response.StatusCode == HttpStatusCode.OK)
					Finish(requestObject, answer, null);
				else
					Finish(requestObject, null, "status " + (int)response.StatusCode);
			}
		}
		catch (Exception e)
		{
			Finish(requestObject, null, e.Message);
		}
	}

	/// <summary>
	/// The answer is set before finish, so a caller that sees finish reads the whole answer. After a
	/// failure the callback is not called: its callers treat a call as a reply of the server.
	/// </summary>
	private static void Finish(WebRequestObject requestObject, string answer, string error)
	{
		WebRequestResult result = requestObject.result;
		if (error != null)
			Debug.LogWarning("WebRequestPost " + requestObject.PostData + ": " + error);
		result.resultString = answer ?? "ERROR";
		result.finish = true;
		if (answer != null && requestObject.callback != null)
			MainThread.Call(requestObject.callback, new WebRequestCallBackResult(result));
	}
}
