/*
 * Writes clip-region vectors into shader properties on this sprite's material. RemoveClipping
 * re-enables the sprite, unblocks its Replace component and removes this component.
 */
using UnityEngine;

public class MyClippingArea : MonoBehaviour {

	static int[] ClipRange = {
		Shader.PropertyToID("_ClipRange0"),
		Shader.PropertyToID("_ClipRange1"),
		Shader.PropertyToID("_ClipRange2"),
		Shader.PropertyToID("_ClipRange4"),
	};
	static int[] ClipArgs = {
		Shader.PropertyToID ("_ClipArgs0"),
		Shader.PropertyToID ("_ClipArgs1"),
		Shader.PropertyToID ("_ClipArgs2"),
		Shader.PropertyToID ("_ClipArgs3"),
	};
	public Vector2 soft;
	public Vector4 cr;

	void Start () {
	}

	void SetClipping (int index, Vector4 cr, float angle)
	{
		// The angle arrives in degrees and is negated as it is converted to radians; its sine and
		// cosine go into the args vector.
		angle *= -Mathf.Deg2Rad;
		// Softness defaults to 1000 on any axis whose soft value is not positive. Otherwise it is
		// the region size divided by that value, so cr.z 200 with soft.x 10 gives 20.
		Vector2 soft = new Vector2 (1000f, 1000f);
		
		if (this.soft.x > 0)
			soft.x = cr.z/this.soft.x;
		if (this.soft.y > 0)
			soft.y = cr.w/this.soft.y;

		if (index < ClipRange.Length) {
			// Offset and inverse size map positions into the clip range, so cr.z and cr.w must be
			// nonzero.
			GetComponent<SpriteRenderer>().GetComponent<Renderer>().material.SetVector (ClipRange [index], new Vector4 (-cr.x /cr.z, -cr.y/cr.w, 1f/cr.z, 1f/cr.w));
			GetComponent<SpriteRenderer>().GetComponent<Renderer>().material.SetVector (ClipArgs [index], new Vector4 (soft.x, soft.y, Mathf.Sin(angle), Mathf.Cos(angle)));
		}
	}
	
	public void RemoveClipping () {
		if (!GetComponent<SpriteRenderer> ().enabled) {
			GetComponent<SpriteRenderer> ().enabled = true;
		}
		GetComponent<Replace> ().isBlocked = false;
		Destroy (GetComponent<MyClippingArea> ());
		}
}
