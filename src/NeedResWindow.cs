using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that a material is short and offers to find where it is made.
/// </summary>
public class NeedResWindow : Window
{
    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI messageLabel;
    public Image materialSprite;

    private int sid;

    /// <summary>
    /// Keys: "title", "message", "sid" (the short material, a number as text).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        sid = int.Parse(contentParams["sid"].ToString());
        titleLabel.text = contentParams["title"] as string;
        messageLabel.text = contentParams["message"] as string;
        materialSprite.sprite = SpriteManager.instance.GetSprite(sid);
    }

    /// <summary>
    /// Find: closes the window and shows where the material comes from.
    /// </summary>
    public override void Click()
    {
        CloseWindow(false);
        Helper.ItemDoubleHelp(sid);
    }
}
