using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs functions queued from other threads (replies of WebRequestPost) on the main thread, in
/// Update. Kept across scene loads.
/// </summary>
public class MainThread : MonoBehaviour
{
	public delegate void Function(object parameter);

	private static MainThread _instance;
	private static readonly Queue<KeyValuePair<Function, object>> calls = new Queue<KeyValuePair<Function, object>>();

	/// <summary>
	/// Makes the object that runs the calls; on the main thread, before anything is queued.
	/// </summary>
	public static void Init()
	{
		if (_instance)
			return;
		_instance = FindObjectOfType<MainThread>();
		if (!_instance)
		{
			GameObject go = new GameObject("MainThread");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<MainThread>();
		}
	}

	/// <summary>
	/// From any thread: the function runs with the parameter in the next Update.
	/// </summary>
	public static void Call(Function function, object parameter)
	{
		lock (calls)
			calls.Enqueue(new KeyValuePair<Function, object>(function, parameter));
	}

	void Update()
	{
		while (true)
		{
			KeyValuePair<Function, object> call;
			lock (calls)
			{
				if (calls.Count == 0)
					return;
				call = calls.Dequeue();
			}
			call.Key(call.Value);
		}
	}
}
