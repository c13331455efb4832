/*
 * Switches its effect on and moves it to a random point within Radius of this area on the xy
 * plane.
 */
using UnityEngine;

public class CircleFXArea : FXArea
{
	public float Radius;

	public override void CreateFX(){
		base.CreateFX();
		FXObject.SwitchOn();
        Vector3 pos = Random.insideUnitCircle;
		float dist = Random.Range(0f, Radius);
		pos = pos * dist;
		pos.z = 0f;
		Vector3 fxPos = transform.position + pos;
		FXObject.transform.position = fxPos;
	}
}
