/*
 * Tooltip that wraps its text at spaces, stays up for a set lifetime, then fades out while growing
 * and destroys itself. The lifetime only runs down while the left mouse button is up, and
 * disabling the object destroys it at once.
 */
using System.Collections;
using UnityEngine;

public class ToolTipWindow : LitheWindow
{
	private float lifeTime;
	private int maxCharInLine;


	protected TweenAlpha tweenAlpha;
	protected TweenScale tweenScale;
	
	public void SetLifeTime(float timevalue)
	{
		lifeTime = timevalue;
	}
	
	public void SetLineLength(int _maxCharInLine)
	{
		this.maxCharInLine = _maxCharInLine;
	}


	/// <summary>
	/// A lifetime still at 0 when Start runs skips the wait and starts the fade at once.
	/// </summary>
	IEnumerator Start()
	{
		tweenAlpha = GetComponent<TweenAlpha>();
		tweenScale = GetComponent<TweenScale>();
		
		while(lifeTime > 0)
		{
			if ( ! Input.GetMouseButton(0) )
			{
				lifeTime -= Time.deltaTime;
			}
			yield return null;
		}
		
		StartTweens();
	}


	/// <summary>
	/// Tracks the last space seen and, every maxCharInLine loop steps, turns it into a newline and
	/// rescans from there; the step count is not reset. With the default of 16, the 17th step
	/// replaces the latest space with a line break.
	/// </summary>
	public override void SetText(string text)
	{
		// разбить строку на несколько
		int pos = 0;
		int char_count = 0;
		for(int i =0; i< text.Length; i++)
		{
			if (text[i] == ' ')
			{
				pos = i;
			}
			if (maxCharInLine == 0)
			{
				maxCharInLine = 16;
			}
			if (char_count % maxCharInLine == 0 && pos > 0)
			{
				text = text.Remove(pos, 1);
				text = text.Insert(pos, "\n");
				i = pos;
				pos = 0;
			}
			char_count ++;
		}
		
		base.SetText(text);
	}


    public override void DestroyTip()
    {
        base.DestroyTip();
        Destroy(gameObject);
    }

    public virtual void StartTweens()
	{
        
        // Fades alpha from its current target to 0 and scales from 1 to 1.3, and the alpha tween's
        // finish calls DestroyTip by name. Without both tweens the tip is destroyed at once.
        if( tweenAlpha != null && tweenScale != null){
            tweenAlpha.from = tweenAlpha.to;
            tweenAlpha.to = 0f;
            tweenAlpha.ResetToBeginning();
            tweenAlpha.onFinished.Add( new EventDelegate( this, "DestroyTip"));
	
            tweenScale.from = new Vector3(1f, 1f);
            tweenScale.to = new Vector3(1.3f, 1.3f);
            tweenScale.ResetToBeginning();
	
            tweenAlpha.PlayForward();
            tweenScale.PlayForward();
        }
        else
            DestroyTip();

	}
	
	protected virtual void OnDisable()
	{
		DestroyTip();
	}
	
}
