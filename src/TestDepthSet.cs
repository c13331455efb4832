/*
 * On start, moves this renderer to the Unit sorting layer at order -29999.
 */
using UnityEngine;

public class TestDepthSet : MonoBehaviour {

	void Start () {
		GetComponent<Renderer> ().sortingLayerName = "Unit";
		GetComponent<Renderer> ().sortingOrder = -29999;
	}
	void Call () {
		
	}
}
