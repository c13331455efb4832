using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

/// <summary>
/// Settings tab for writing to support: the player's e-mail and message go to the game's server.
/// A wrong address, or a second message within SEND_DELAY seconds, is refused with a message.
/// </summary>
public class FeedBackWindow : Window
{
    const int SEND_DELAY = 300;

    [SerializeField] private GameObject feedBackWindow;
    [SerializeField] private TMP_InputField mailInput;
    [SerializeField] private TMP_InputField messageInput;

    /// <summary>
    /// Static, so the delay holds across instances and reopening, but not across a restart. Zero
    /// means nothing has been sent yet.
    /// </summary>
    private static int lastSendTime;

    public override void OpenWindow(int id, Hashtable contentParams)
    {
        // contentParams is ignored; the base always gets null.
        base.OpenWindow(id, null);
        iTween.ScaleFrom(feedBackWindow, iTween.Hash("scale", Vector3.zero, "time", 0.5f));
    }

    public void Send()
    {
        SoundManager.Instance.PlaySingle("Click");
        if (!Regex.IsMatch(mailInput.text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.WrongMail);
            return;
        }
        int now = UnixTime.instance.GetNowTime();
        // Times are in seconds. After a send at 1000, sends are refused until 1300.
        if (lastSendTime > 0 && now - lastSendTime < SEND_DELAY)
        {
            WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.MessageDelay);
            return;
        }
        // Recorded before the request is made, so the delay starts even if the request does not
        // reach the server.
        lastSendTime = now;
        WebRequestPost.StartSocketWebRequest(new Dictionary<string, string>
        {
            {"ctr", "user"},
            {"act", "feedback"},
            {"uID", User.StaticUserID},
            {"mail", mailInput.text.Trim()},
            {"message", messageInput.text}
        });
        // Only the message is cleared; the e-mail stays for the next send.
        messageInput.text = string.Empty;
        WindowManager.instance.helper.OpenSimpleWindow(0, WindowPriority.OverOtherWindows, null, SimpleWindowType.MessageCallback);
        CloseWindow();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        feedBackWindow.transform.localScale = Vector3.one;
    }
}
