/*
 * Shows a tooltip through ToolTipManager when its collider is pressed: a name tip for photo items
 * set up with InitializationPhoto, or a sid-based tip set up with Initialization. Locked items
 * send both press and release to ShowLockTip, and releases otherwise do nothing.
 */
using UnityEngine;

public class ClickTipOnCollider : MonoBehaviour
{
    public int sid;

    GameObject window;
    bool needDescription;
    bool widely;

    public bool isPhoto;
    public bool isLock;
    public string message;

    public void Initialization(GameObject callWindow, int sid, bool needDescription = false, bool widely = false)
    {
        window = callWindow;
        this.sid = sid;
        this.needDescription = needDescription;
        this.widely = widely;
        // Clearing isPhoto lets a reused item switch back to sid tips; isLock keeps whatever value
        // the component already has.
        isPhoto = false;
    }

    public void InitializationPhoto(GameObject callWindow, string message)
    {
        window = callWindow;
        this.message = message;
        isPhoto = true;
    }

    void OnPress(bool isDown)
    {
        if (isDown) {
            if (isLock) {
                ShowLockTip(isDown);
            } else if (isPhoto) {
                ShowNameTip();
            } else {
                ShowPressTip();
            }
        } else {
            if (isLock) {
                ShowLockTip(isDown);
            }
        }
    }

    void ShowNameTip()
    {
        ToolTipManager.instance.showTime = 1f;

        ToolTipManager.instance.ShowToolTipMessage(window, gameObject, message, Vector2.one,
        new Vector2(-20f, 50f), false);
    }

    void ShowLockTip(bool press)
    {

    }

    int charSizeTall = 12;
    public int CharSizeTall {
        get { return charSizeTall; }
        set { charSizeTall = value; }
    }

    void ShowPressTip()
    {
        // A sid of 0 shows no tip; sid tips get showTime 60 against 1 for photo name tips, and
        // widely forces character size 30 in place of charSizeTall, which is 12 by default.
        if (sid == 0)
            return;

        ToolTipManager.instance.showTime = 60;

        if (needDescription) {
            if (!widely)
                ToolTipManager.instance.ShowToolTipBySidAuto(window, gameObject, sid.ToString(), Vector2.one,
                    new Vector2(0f, 20f), true, charSizeTall);
            else
                ToolTipManager.instance.ShowToolTipBySidAuto(window, gameObject, sid.ToString(), Vector2.one,
                    new Vector2(0f, 20f), true, 30);
        } else {
            ToolTipManager.instance.ShowToolTipBySidAuto(window, gameObject, sid.ToString(), Vector2.one,
                    new Vector2(-0f, 50f), false, charSizeTall);
        }
    }
}
