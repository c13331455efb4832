using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to confirm spending a count of a material (crystals by default). Confirming
/// runs the caller's delegate, which does the spending.
/// </summary>
public class ConfirmWindow : Window
{
    public delegate void ConfirmWindowDelegate();

    public TextMeshProUGUI countLabel;
    public Image materialSprite;

    private ConfirmWindowDelegate confirmDelegate;

    /// <summary>
    /// Keys: "sid" and "count" (numbers as text), "delegate" (what confirming does, may be null).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        string sid = contentParams["sid"].ToString();
        confirmDelegate = contentParams["delegate"] as ConfirmWindowDelegate;

        countLabel.text = contentParams["count"].ToString();
        materialSprite.sprite = SpriteManager.instance.GetSprite(sid);
    }

    /// <summary>
    /// Confirm: the window closes, then the delegate runs once.
    /// </summary>
    public override void Click()
    {
        ConfirmWindowDelegate del = confirmDelegate;
        confirmDelegate = null;
        CloseWindow(false);
        if (del != null)
        {
            del();
        }
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        confirmDelegate = null;
        base.CloseWindow(CascadeClose);
    }
}
