using UnityEngine;

/// <summary>
/// The gameplay trace (quests, windows, units found or missing), written to the log.
/// </summary>
public static class PaiLogger
{
    public static void AddLog(string message)
    {
        Debug.Log("[Pai] " + message);
    }
}
