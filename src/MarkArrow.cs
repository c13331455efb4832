/*
 * Places an arrow marker and animates it with iTween punch motion. Initialization attaches it near
 * a target transform. InitializationArrow places it at a world point, enlarges it and calls Stop
 * after 3 seconds. Stop removes the tween and parks the arrow.
 */
using UnityEngine;
using System.Collections;

public class MarkArrow : Cloud  
{
	private Transform thisTransform;
	
	protected override void Start() 
	{
		thisTransform = transform;		
	}
	
	public void Initialization(Transform targetTranfsorm, Vector3 targetLocalPosition)
	{
		thisTransform = transform;
		// The position is set while the arrow is parented to the target, so it is relative to the
		// target. The arrow then moves under the target's parent, and Unity keeps world position
		// when reparenting.
		thisTransform.parent = targetTranfsorm;
		Debug.LogError("Add arrow to " + targetTranfsorm.gameObject.name + " " +targetTranfsorm.parent.gameObject.name);
		thisTransform.localPosition = targetLocalPosition;
		thisTransform.parent = targetTranfsorm.parent;
		thisTransform.localEulerAngles = new Vector3(-30, 0, 90);
		PunchPosition();
		
	}

	public void InitializationArrow(Vector3 targetLocalPosition)
	{
		thisTransform = transform;
		
		thisTransform.position = targetLocalPosition;
		thisTransform.localEulerAngles = new Vector3(-20, 0, 90);
		PunchPosition();
		
		Resize(2f);
		
		Invoke("Stop", 3);
	}

	public void StartPunchArrow(bool looping=false)
	{
		PunchPosition(looping);
	}
	
	private void PunchPosition(bool looping=false) 
	{ 
		Hashtable ht = new Hashtable();
		ht.Add("x", 1);
		ht.Add("looptype", iTween.LoopType.loop);
		ht.Add("time", 3f);
		// When looping is set, iTween is asked to call PunchPosition again on completion.
		if(looping) {
			ht.Add("onComplete", "PunchPosition");
		}
		iTween.PunchPosition(gameObject, ht); 
	}
	
	public void Stop()
	{
		Destroy(GetComponent<iTween>());
		thisTransform.parent = null;
		thisTransform.localPosition = new Vector3(100,100,0);
	}
}
