/*
 * Turns raw touches into a single pointer. State is recomputed at most once per frame, on the
 * first query in that frame. Position follows one finger, and a press or release is reported when
 * the touch count moves between zero and nonzero. If the followed finger lifts while others stay
 * down, the first remaining touch takes over. With no touches, the last position is kept.
 */
using UnityEngine;

public class TouchController : IInputController {


	/// <summary>
	/// Static, so the tracked finger and position are shared by every instance.
	/// </summary>
	private static int currentFingerID = -1;
	
	private bool flagIsCurrentFinger;
	private static Vector3 cursorPositionVector;
	private int fingerCountBefore;
	private bool mouseDownFlag;
	private bool mouseUpFlag;
	private int currentFrame;
	
	
	public Vector3 InputPosition
	{
		get
		{ 
			CheckController();
			return cursorPositionVector;
		}
	}
	
	public bool GetDown
	{
		get
		{ 
			CheckController();
			return mouseDownFlag;
		}
	}
	
	public bool GetUp
	{
		get
		{ 
			CheckController();
			return mouseUpFlag;
		}
	}

	public bool GetStatus
	{
		get
		{ 
			return Input.touchCount > 0;
		}
	}
	
	private void CheckController()
	{
		if(currentFrame != Time.frameCount)
		{
			RecalculateTouches();
			RecalculateStatus();
			currentFrame = Time.frameCount;
		}
	}
	
	private void RecalculateTouches()
	{
		flagIsCurrentFinger = false;
		if(Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++) 
			{
				if(Input.touches[i].fingerId == currentFingerID)
				{
					flagIsCurrentFinger = true;
					cursorPositionVector = Input.touches[i].position;
					return;
				}
			}
			
			if(!flagIsCurrentFinger)
			{
				currentFingerID = Input.touches[0].fingerId;
				cursorPositionVector = Input.touches[0].position;
			}
		}
		else
		{
			currentFingerID = -1;
		}
	}
	
	private void RecalculateStatus()
	{
		mouseDownFlag = false;
		mouseUpFlag = false;
		
		int fingerCount = Input.touchCount;
		if(fingerCount > 0 && fingerCountBefore == 0)
		{
			mouseDownFlag = true; 
		}
		// Presses and releases are judged against the count from the last query, not from the last
		// frame.
		if(fingerCount == 0 && fingerCountBefore > 0)
		{
			mouseUpFlag = true;
		}
		fingerCountBefore = fingerCount;
	}
}
