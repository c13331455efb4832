/*
 * A popup window that shows a title, a message, an optional sprite with an enlarged outline, and
 * one or two buttons cloned from a prefab. OpenWindow reads its parameters from the hashtable and
 * calls Initialization, which lays out the sprite and builds the buttons. A generated button,
 * HoldClick, OKClick or CloseWindow each destroy the buttons and close the base window. Each then
 * reports a button id to CloseSimpleEvent subscribers first and to the holdDel callback chain
 * second. OpenWindow must create buttonsGO before any button is generated or destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;


public class HoldWindow : Window
{
	
    /// <summary>
    /// Signature for the holdDel chain. It receives the same sender and SimpleArgs as
    /// CloseSimpleEvent subscribers.
    /// </summary>
    public delegate void closeDelegate(object sender, SimpleArgs e);

    public event EventHandler<SimpleArgs> CloseSimpleEvent;

    public UILabel titleWindow;
	public UILabel descriptionText;

    public UISprite spriteDefault;

	public UI2DSprite sprite;
    public UI2DSprite outline;
	public GameObject buttonGO;

    /// <summary>
    /// The longer side of a shown sprite is set to 240. SCALE enlarges the outline by 5% around it.
    /// </summary>
    static int MAX_WIDTH = 240;
    static int MAX_HEIGHT = 240;
    static float SCALE = 1.05f;

	ButtonHoldWindow[] buttons;
	List<GameObject> buttonsGO;

    private closeDelegate holdDel;

    public void AddCallback(closeDelegate m)
    {
        // Nothing blocks duplicates, so a method added twice is invoked twice per close.
        holdDel += m;
    }
    /// <summary>
    /// The callbacks of AddCallback as an event: += adds, -= removes.
    /// </summary>
    public event closeDelegate onClose { add { AddCallback(value); } remove { RemoveCallback(value); } }
    public void RemoveCallback(closeDelegate m)
    {
        // Removes one occurrence, and only when checkDelegate finds it in the chain.
        if (checkDelegate(m))
        {
            holdDel -= m;
        }
    }

    /// <summary>
    /// Compares each entry of the invocation list with m using delegate equality, meaning the same
    /// target and method.
    /// </summary>
    public bool checkDelegate(Delegate m)
    {
        if (holdDel != null)
        {
            Delegate[] arr = holdDel.GetInvocationList();

            foreach (Delegate d in arr)
            {
                if (d == m) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the same instance, so `window += callback` registers on the existing window rather
    /// than creating a copy.
    /// </summary>
    public static HoldWindow operator +(HoldWindow x, closeDelegate m)
    {
        x.AddCallback(m);
        return x;
    }
    public static HoldWindow operator -(HoldWindow x, closeDelegate m)
    {
        x.RemoveCallback(m);
        return x;
    }

    /// <summary>
    /// First takes the sprite's native size to learn its orientation. The longer side is then set
    /// to the maximum, and the chosen aspect-ratio mode decides the other side. For example, a
    /// 100x300 sprite is tall, so its height becomes 240.
    /// </summary>
    public static void MakePixelPerfect(UI2DSprite sprite)
	{
        sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        sprite.MakePixelPerfect();
        if (sprite.height > sprite.width)
        {
            sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            sprite.SetDimensions(10, MAX_WIDTH);
        }
        else
        {
            sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            sprite.SetDimensions(MAX_HEIGHT, 10);
        }
	}

	/// <summary>
	/// With the default empty spriteID, the placeholder sprite is shown. Otherwise the same sprite
	/// is loaded into both the sprite and the outline, and the outline is scaled by SCALE.
	/// </summary>
	public void Initialization(string Title, string Message, ButtonHoldWindow[] _buttons, string spriteID = "")
	{
		titleWindow.text = Title;
		descriptionText.text = Message;


        if (spriteID != string.Empty)
        {
            SpriteDefaultTurnOn(false);

            sprite.sprite2D = SpriteManager.instance.GetSprite(spriteID);
            HoldWindow.MakePixelPerfect(sprite);

            // outline
            NGUITools.SetActive(outline.gameObject, true);
            outline.sprite2D = SpriteManager.instance.GetSprite(spriteID);
            HoldWindow.MakePixelPerfect(outline);

            outline.transform.localScale = new Vector3(SCALE, SCALE, 1);
        }
        else
        {
            SpriteDefaultTurnOn(true);
        }
        
		buttons = _buttons;
		GenerateButtons(_buttons);
	}

    /// <summary>
    /// Passing true shows only the placeholder. Passing false shows only the sprite and its
    /// outline.
    /// </summary>
    private void SpriteDefaultTurnOn(bool turn)
    {
        NGUITools.SetActive(sprite.gameObject, !turn);
        NGUITools.SetActive(outline.gameObject, !turn);
        NGUITools.SetActive(spriteDefault.gameObject, turn);
    }

	/// <summary>
	/// One button goes to the centre position. Otherwise the first two go to the right and left
	/// positions, and any entries after index 1 are not shown.
	/// </summary>
	private void GenerateButtons(ButtonHoldWindow[] buttons)
	{
		Vector3 pos = new Vector3(90, -154, 0);
		Vector3 posred = new Vector3(-115, -154.8688f, 0);
		Vector3 poscenter = new Vector3(13.1f, -154.87f, 0);

	    if (buttons.Length == 1)
		{
			GenerateConcreteButton(poscenter, buttons[0]);
		}
		else
		{
			GenerateConcreteButton(pos, buttons[0]);
			GenerateConcreteButton(posred, buttons[1]);
		}
	}

    private void GenerateConcreteButton(Vector3 pos, ButtonHoldWindow btn)
	{
		// Each clone is recorded in buttonsGO so that DestroyButtons can remove it on close.
		GameObject tmpButton = NGUITools.AddChild(gameObject, buttonGO);
		tmpButton.transform.localPosition = pos;
		buttonsGO.Add(tmpButton);
		UIButton b = tmpButton.GetComponent<UIButton>();
		if (b == null)
		{
			UnityEngine.Debug.LogError("BUTTON_NULL");
		}
		// The lambda captures btn, so each button reports its own handlerArg.
		EventDelegate.Add(b.onClick, () => {Click(btn.handlerArg);});
		b.gameObject.SetActive(true);
		UILabel title = b.GetComponentInChildren<UILabel>();
		if (title != null)
		{
			title.text = btn.Title;
		}
	}

    /// <summary>
    /// Calls base.CloseWindow instead of this class's override, so the pressed button's id is
    /// reported without an extra CANCEL notification.
    /// </summary>
    private void Click(SimpleArgs.button arg)
	{
		DestroyButtons();
		base.CloseWindow(false);

        // The handler is copied to a local before the null check, so the checked and invoked lists
        // are the same.
        EventHandler<SimpleArgs> CloseHandler = CloseSimpleEvent;

        if (CloseHandler != null)
        {
            CloseHandler(gameObject, new SimpleArgs() { buttonID = arg });
        }

        closeDelegate handleCloseDelegate = holdDel;

        if (handleCloseDelegate != null)
        {
            handleCloseDelegate(gameObject, new SimpleArgs() { buttonID = arg });
        }
        
    }

	/// <summary>
	/// buttonsGO is recreated here before Initialization adds to it. contentParams must contain
	/// title, message and buttons, and spriteID is optional. After setup, the window scales up from
	/// zero over half a second.
	/// </summary>
	public override void OpenWindow(int id, Hashtable contentParams = null)
	{
		base.OpenWindow(id);
		buttonsGO = new List<GameObject>();
        if (contentParams.ContainsKey("spriteID"))
        {
            Initialization(contentParams["title"] as string, contentParams["message"] as string, contentParams["buttons"] as ButtonHoldWindow[], contentParams["spriteID"] as string);
        }
        else
        {
            Initialization(contentParams["title"] as string, contentParams["message"] as string, contentParams["buttons"] as ButtonHoldWindow[]);
        }
		gameObject.transform.localScale = Vector3.one;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f));

	}

	/// <summary>
	/// A close that is not caused by a button reports CANCEL to both kinds of listeners.
	/// </summary>
	public override void CloseWindow(bool CascadeClose = false)
	{        
		
		base.CloseWindow(CascadeClose);
		DestroyButtons();

        EventHandler<SimpleArgs> CloseHandler = CloseSimpleEvent;
        if (CloseHandler != null)
        {
            CloseHandler(gameObject, new SimpleArgs() { buttonID = SimpleArgs.button.CANCEL });
        }

        closeDelegate handleCloseDelegate = holdDel;
        if (handleCloseDelegate != null)
        {
            handleCloseDelegate(gameObject, new SimpleArgs() { buttonID = SimpleArgs.button.CANCEL });
        }
	}

	/// <summary>
	/// Destroys every tracked button clone and empties the list, so a later close finds nothing to
	/// destroy.
	/// </summary>
	private void DestroyButtons()
	{
		for (int i = 0; i < buttonsGO.Count; ++i)
		{
			Destroy(buttonsGO[i]);
		}
		buttonsGO.Clear();
	}

	/// <summary>
	/// Follows the same sequence as Click, with a fixed HOLD id.
	/// </summary>
	public void HoldClick()
	{
		DestroyButtons();
		base.CloseWindow(false);

        EventHandler<SimpleArgs> CloseHandler = CloseSimpleEvent;

        if (CloseHandler != null)
        {
            CloseHandler(gameObject, new SimpleArgs() { buttonID = SimpleArgs.button.HOLD });
        }

        closeDelegate handleCloseDelegate = holdDel;

        if (handleCloseDelegate != null)
        {
            handleCloseDelegate(gameObject, new SimpleArgs() { buttonID = SimpleArgs.button.HOLD});
        }
         
	}

	/// <summary>
	/// Follows the same sequence as Click, with a fixed OK id.
	/// </summary>
	public void OKClick()
	{
		DestroyButtons();
		base.CloseWindow(false);
        EventHandler<SimpleArgs> CloseHandler = CloseSimpleEvent;
        
		if(CloseHandler != null)
        {
            CloseHandler(gameObject, new SimpleArgs(){buttonID = SimpleArgs.button.OK});
        }

        closeDelegate handleCloseDelegate = holdDel;

        if (handleCloseDelegate != null)
        {
            handleCloseDelegate(gameObject, new SimpleArgs() { buttonID = SimpleArgs.button.OK });
        }
	}

    /// <summary>
    /// Checks CloseSimpleEvent subscribers only. checkDelegate covers the holdDel chain.
    /// </summary>
    public bool IsEventHandlerRegistered(Delegate searchDel)
    {
        if (CloseSimpleEvent != null && searchDel != null)
        {
            Delegate[] delegateList = CloseSimpleEvent.GetInvocationList();

            foreach (Delegate del in delegateList)
                if (del == searchDel)
                    return true;
        }
        return false;
    }

    /// Метод для предотвращения клика по камере в любом окне с этим скриптом
    private void OnPress(bool isDown)
    {
        // A press calls EnableDisableCamera with true as its first argument, and the release calls
        // it with false.
        if (isDown)
        {
            App.instance.EnableDisableCamera(true, false, false);
        }
        else
        {
            App.instance.EnableDisableCamera(false, false, false);
        }
    }

    public void ClearDelegate()
    {
        holdDel = null;
    }

    /// <summary>
    /// Clears the holdDel callbacks when the object is destroyed. CloseSimpleEvent subscribers are
    /// not cleared here.
    /// </summary>
    void OnDestroy()
    {
        ClearDelegate();
    }
}
