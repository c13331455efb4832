/*
 * An empty component whose RequireComponent attribute makes Unity add RequireToAttach to the same
 * GameObject.
 */
using UnityEngine;

[RequireComponent (typeof (RequireToAttach))]
public class RequireAttached : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}
}
