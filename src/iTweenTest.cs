/*
 * On start, iTween punches this GameObject's position on y by 1 over 2 seconds.
 */
using UnityEngine;

public class iTweenTest : MonoBehaviour {

	void Start () {
		iTween.PunchPosition( gameObject, iTween.Hash("y", 1, "time", 2));
	}
}
