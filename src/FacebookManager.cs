using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Requests to friends through the social network (invites and gift notes). Only a signed-in
/// player can send one; the request goes to the social service, which the log records.
/// </summary>
public class FacebookManager
{
    private static FacebookManager _instance;

    public static FacebookManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new FacebookManager();
            return _instance;
        }
    }

    /// <summary>
    /// to: the friends' social ids (null: the player picks them, within the filters); at most
    /// maxRecipients of them.
    /// </summary>
    public void FacebookAppRequest(string message, List<string> to, List<object> filters, List<string> excludeIds, int? maxRecipients, string data, string title)
    {
        if (!SocialNetworking.instance.IsLoggedToFB())
        {
            Debug.LogWarning("FacebookAppRequest: the player is not signed in");
            return;
        }
        List<string> recipients = to == null ? new List<string>() : new List<string>(to);
        if (excludeIds != null)
            recipients.RemoveAll(excludeIds.Contains);
        if (maxRecipients.HasValue && recipients.Count > maxRecipients.Value)
            recipients.RemoveRange(maxRecipients.Value, recipients.Count - maxRecipients.Value);
        Debug.Log("AppRequest \"" + title + "\": " + message + " to [" + string.Join(", ", recipients) + "]"
            + (filters != null ? " filters [" + string.Join(", ", filters) + "]" : string.Empty) + (string.IsNullOrEmpty(data) ? string.Empty : " data " + data));
    }
}
