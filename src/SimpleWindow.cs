using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message window: a title, a message and an optional picture. With "NeedDialogButton" it asks
/// and shows a cancel button too; with "need" it offers to buy the missing currency.
/// </summary>
public class SimpleWindow : Window
{
    public delegate void closeSimple();
    /// <summary>
    /// Raised each time a simple window closes, whichever button closed it.
    /// </summary>
    public static event closeSimple CloseSimpleEvent;

    /// <summary>
    /// What the OK button does for the next simple window that opens; the latest setter wins. The
    /// window takes it when it opens, so it runs at most once.
    /// </summary>
    public static Action ConfirmAction;

    public TextMeshProUGUI titleLabel;
    public TextMeshProUGUI messageLabel;
    public Image incomeSprite;
    public Image messageSprite;
    public GameObject cancelButton;
    public GameObject buyButton;

    private Action confirmAction;
    private int needSid;

    /// <summary>
    /// Keys: "title", "message" (texts); "incomeSprite" (a material's sid, its icon; empty for
    /// none); "MessageSprite" (a picture's path under Resources); "need" (the sid of the currency
    /// that is short); "NeedDialogButton" ("true" for OK and cancel).
    /// </summary>
    public override void OpenWindow(int id, Hashtable contentParams = null)
    {
        base.OpenWindow(id, contentParams);
        if (contentParams == null)
        {
            contentParams = new Hashtable();
        }

        confirmAction = ConfirmAction;
        ConfirmAction = null;

        titleLabel.text = GetString(contentParams, "title");
        messageLabel.text = GetString(contentParams, "message");

        string income = GetString(contentParams, "incomeSprite");
        string picture = GetString(contentParams, "MessageSprite");
        Sprite sprite = null;
        if (income != string.Empty)
        {
            sprite = SpriteManager.instance.GetSprite(income);
        }
        else if (picture != string.Empty)
        {
            sprite = Resources.Load<Sprite>(picture);
        }
        ShowSprite(incomeSprite, income != string.Empty ? sprite : null);
        ShowSprite(messageSprite, income == string.Empty ? sprite : null);

        if (!int.TryParse(GetString(contentParams, "need"), out needSid))
        {
            needSid = 0;
        }
        SetActive(buyButton, needSid != 0);
        SetActive(cancelButton, GetString(contentParams, "NeedDialogButton") == "true");
    }

    /// <summary>
    /// OK: closes the window, then runs the confirm action it was opened with.
    /// </summary>
    public override void Click()
    {
        Action action = confirmAction;
        confirmAction = null;
        CloseWindow(false);
        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Closes without confirming.
    /// </summary>
    public void CancelClick()
    {
        confirmAction = null;
        CloseWindow(false);
    }

    /// <summary>
    /// Closes and offers the currency that was short.
    /// </summary>
    public void BuyClick()
    {
        int sid = needSid;
        confirmAction = null;
        CloseWindow(false);
        WindowManager.instance.helper.OpenPurchaseWindow(sid, WindowPriority.High);
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        base.CloseWindow(CascadeClose);
        confirmAction = null;
        if (CloseSimpleEvent != null)
        {
            CloseSimpleEvent();
        }
    }

    private static string GetString(Hashtable table, string key)
    {
        return table.ContainsKey(key) && table[key] != null ? table[key].ToString() : string.Empty;
    }

    private static void ShowSprite(Image image, Sprite sprite)
    {
        if (image == null)
        {
            return;
        }
        image.gameObject.SetActive(sprite != null);
        image.sprite = sprite;
    }

    private static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }
}
