/*
 * Each frame moves the object to where the mouse ray from the main camera hits the Ground layer.
 * On a miss it reuses the last hit point, which starts at the origin.
 */
using UnityEngine;

public class Transformation : MonoBehaviour {
	private RaycastHit hit;
	private Vector3 point;
	
	private Ray ray;
	
	public bool isTra = false;

	Transform thisTransform;

	// Use this for initialization
	void Start () {
		thisTransform = transform;
	}
	
	// Update is called once per frame
	private void Update () {
		ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer ("Ground"))) {
			point = hit.point;
		}
		
		if( isTra ) {
			transform.position = point;
		} else {
			thisTransform.position = point;
		} 
		
	}
}
