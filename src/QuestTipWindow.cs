/*
 * Places a tip window against the right edge of its tip parent and sets up a position tween that
 * slides it right by its own width. Clicks are passed on to ClickEvent subscribers. Initialize
 * copies the serialized width and height into the base Width and Height before initPosition reads
 * them.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestTipWindow : TipWindow
{

	public float width;
	public float height;

    public TweenPosition tween;

    public event EventHandler ClickEvent;

	public override void Initialize (params object[] args)
	{
		base.Initialize(args);
		Width = width;
		Height = height;
        initPosition();
	}

    /// <summary>
    /// Checks the window manager queue every three seconds and runs the positioning again once the
    /// queue is empty.
    /// </summary>
    IEnumerator init() {

        while (WindowManager.instance.WindowsQueue.Count>0) {
            yield return new WaitForSeconds(3);
        }

        initPosition();
        
    }
	
    void initPosition() {
        float xOffset = 0;
        UIRect parent = tipParent.GetComponent<UIRect>();
        var pos = transform.position;
        // top-right corner
        pos.x = parent.worldCorners[2].x;
        transform.position = pos;
        pos = transform.localPosition;
        // Shifting left by half the width puts the window's right edge on the parent's right
        // corner. The window is then raised by twice its height.
        pos.x -= Width/2 +xOffset;
        pos.y += Height*2;
        transform.localPosition = pos;

        tween = GetComponent<TweenPosition>();
        tween.enabled = false;
        tween.duration = 0.5f;
        // The tween runs from the placed position to a point Width further right. Sample(1f) then
        // applies the end state at once.
        Vector3 pos3 = transform.localPosition;
        Vector3 pos4 = pos3;
        pos4.x += Width + xOffset;
        tween.from = pos3;
        tween.ResetToBeginning();       
        tween.to = pos4;
        tween.temp = pos3;
        tween.Sample(1f, false);
    }

	void OnClick() {
        if (ClickEvent != null)
            ClickEvent(this, EventArgs.Empty);
    }

    void OnDestroy()
    {
        // Clearing the event releases the subscribers when the window is destroyed.
        ClickEvent = null;
    }
}
