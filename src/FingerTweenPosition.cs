/*
 * Drives a looping finger-hint animation: the finger shrinks in, a ring at its tip punches, the
 * finger slides along one or two position tweens, then finger and ring fade out and the cycle
 * starts again. Initialize wires the tween callbacks and starts the first cycle. Each later step
 * is chained through onFinished delegates, an iTween oncomplete callback and two coroutines. The
 * tween components and the start scales captured in Initialize are shared state that each cycle
 * resets before it replays.
 */
using System.Collections;
using UnityEngine;

public class FingerTweenPosition : MonoBehaviour
{
	public GameObject Finger;
	public GameObject Round;
	private TweenPosition tweenPos;
	private TweenPosition tweenPosSecondStage;
	private TweenAlpha tweenAlpha;
	private UISprite sprite;
	private TweenScale roundTweenScale;
	private TweenAlpha roundTweenAlpha;
	private Vector3 fingerScale;
	private Vector3 roundScale;
	
	/// <summary>
	/// Target scale for the finger shrink and the ring punch in each cycle; setScale replaces it,
	/// and the new value is read from the next startTweensPosition on.
	/// </summary>
	private Vector3 fingerScaleTo = new Vector3(0.8f, 0.8f, 0.8f);
	private UISprite roundSprite;
	
	/// <summary>
	/// Single-stage path: one position tween from 'from' to 'to', whose finish goes straight to the
	/// fade.
	/// </summary>
	public void Initialize(Vector3 from, Vector3 to, float duration)
	{
		sprite = Finger.GetComponent<UISprite>();
		// Scales are captured here, before any tween changes them, so that each loop can restore
		// them.
		fingerScale = Finger.transform.localScale;
		roundScale = Round.transform.localScale;
		roundTweenAlpha = Round.GetComponent<TweenAlpha>();
		
		roundSprite = Round.GetComponent<UISprite>();
		
		tweenAlpha = Finger.GetComponent<TweenAlpha>();
		tweenAlpha.onFinished.Add(new EventDelegate(this, "tweenPositionFadeFinish"));
		
		tweenPos = Finger.GetComponent<TweenPosition>();
		tweenPos.from = from;
		tweenPos.to = to;
		tweenPos.onFinished.Add(new EventDelegate(this, "tweenPosFinish"));
		tweenPos.duration = duration;
		Finger.transform.localPosition = tweenPos.from;
		Finger.transform.localScale = tweenPos.from;
		
		startTweensPosition();
	}
	
	/// <summary>
	/// Two-stage path: the move runs from 'from' to 'to' over three quarters of duration, then from
	/// 'to' to 'end' over the last quarter; for example, a duration of 2 gives 1.5 s then 0.5 s.
	/// </summary>
	public void Initialize(Vector3 from, Vector3 to, Vector3 end, float duration)
	{
		sprite = Finger.GetComponent<UISprite>();
		fingerScale = Finger.transform.localScale;
		roundScale = Round.transform.localScale;
		roundTweenAlpha = Round.GetComponent<TweenAlpha>();
		
		roundSprite = Round.GetComponent<UISprite>();
		
		tweenAlpha = Finger.GetComponent<TweenAlpha>();
		tweenAlpha.onFinished.Add(new EventDelegate(this, "tweenPositionFadeFinish"));
		
		tweenPos = Finger.GetComponent<TweenPosition>();
		tweenPos.from = from;
		tweenPos.to = to;
		tweenPos.onFinished.Add(new EventDelegate(this, "tweenCompleteFirstStage"));
		tweenPos.duration = duration / 4 * 3;
		
		// The second stage is an extra TweenPosition component, added disabled so that it waits
		// for tweenCompleteFirstStage to start it.
		tweenPosSecondStage = Finger.AddComponent<TweenPosition>();
		tweenPosSecondStage.enabled = false;
		tweenPosSecondStage.from = to;
		tweenPosSecondStage.to = end;
		tweenPosSecondStage.onFinished.Add(new EventDelegate(this, "tweenPosFinish"));
		tweenPosSecondStage.duration = duration / 4;
		Finger.transform.localPosition = tweenPos.from;
		
		startTweensPosition();
	}
	
	/// <summary>
	/// Sets this object's own scale at once and the finger's target shrink scale; call it before
	/// Initialize if the first cycle should use it.
	/// </summary>
	public void setScale(Vector3 scaleFrom, Vector3 scaleTo)
	{
		gameObject.transform.localScale = scaleFrom;
		fingerScaleTo = scaleTo;
	}
	
	private void startTweensPosition()
	{
		if (roundSprite != null)
		{
			roundSprite.enabled = false;
		}
		
		// The finger starts each cycle at unit scale and shrinks to fingerScaleTo over 0.5 s; only
		// x and y are tweened.
		Finger.transform.localScale = Vector3.one;
		iTween.ScaleTo(Finger, iTween.Hash("x", fingerScaleTo.x, "y", fingerScaleTo.y, "time", 0.5f));
		
		StartCoroutine(wiatForFingerPosition()); 
	}
	
	/// <summary>
	/// The 0.2 s delay lets the ring punch begin while the 0.5 s finger shrink is still running.
	/// </summary>
	IEnumerator wiatForFingerPosition() { 
		yield return new WaitForSeconds(0.2f); 
		tweenFingerComplete();
	}
	
	private void tweenFingerComplete()
	{
		if (roundSprite != null)
		{
			// The punch's oncomplete calls tweenPositionComplete by name on this object, so the
			// slide waits for the 0.6 s punch; the ring, hidden at cycle start, is shown here.
			iTween.PunchScale(Round, iTween.Hash("x", fingerScaleTo.x, "y", fingerScaleTo.y, "time", 0.6f, "oncomplete", "tweenPositionComplete", "oncompletetarget", gameObject));
			roundSprite.enabled = true;
		}
		else
		{
			// Without a ring sprite the slide starts right away.
			tweenPositionComplete();
		}
		
	}
	
	private void tweenPositionComplete()
	{
		Round.transform.localScale = roundScale;
		// Finishing this tween leads to tweenPosFinish or tweenCompleteFirstStage, depending on
		// which Initialize registered the callback.
		tweenPos.PlayForward();
	}
	
	private void tweenCompleteFirstStage()
	{
		tweenPosSecondStage.PlayForward();
	}
	
	private void tweenPosFinish()
	{
		// Both fades start together, but only the finger fade reports back, through
		// tweenPositionFadeFinish, so the ring fade's length does not drive the loop.
		tweenAlpha.PlayForward();
		
		if (roundTweenAlpha != null)
		{
			roundTweenAlpha.PlayForward();
		}
		
	}
	
	private void tweenPositionFadeFinish()
	{
		if (sprite != null)
		{
			sprite.enabled = false;
		}
		
		// The sprite stays hidden for the one frame waitStart yields; after that it is shown
		// again, every tween is reset to its start and the cycle restarts.
		StartCoroutine(waitStart());
	}
	
	IEnumerator waitStart() { 
		yield return null;	
		if (sprite != null)
		{
			sprite.enabled = true;
		}
		
		// Only the two-stage path has a second stage to reset.
		if (tweenPosSecondStage != null)
		{
			tweenPosSecondStage.ResetToBeginning();
		}
		tweenAlpha.ResetToBeginning();
		
		if (roundTweenAlpha != null)
		{
			roundTweenAlpha.ResetToBeginning();
		}
		
		tweenPos.ResetToBeginning();
		
		Finger.transform.localScale = fingerScale;
		
		startTweensPosition();
	}
}
