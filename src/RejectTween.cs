/*
 * Lets a left click outside the tutorial remove an iTween from this object, and removes itself
 * after two seconds.
 */
using UnityEngine;

public class RejectTween : MonoBehaviour {
	void Start () {
		Destroy(GetComponent<RejectTween>(), 2f);
	}

	void Update () {
		if(Input.GetMouseButtonDown(0) && WorldManager.instance.worldState != WorldState.TUTORIAL) {
			Destroy(GetComponent<iTween>());
		}
	}
}
