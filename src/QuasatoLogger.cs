using UnityEngine;

/// <summary>
/// The loading trace: each step of the start (loader awake, bundles loaded, scene allowed) is written
/// to the log with the time since the start.
/// </summary>
public static class QuasatoLogger
{
    public static void AddLog(string message)
    {
        Debug.Log("[Quasato " + Time.realtimeSinceStartup.ToString("0.00") + "] " + message);
    }
}
