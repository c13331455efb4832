/*
 * An empty component that pulls in RequireAttached through RequireComponent, and RequireAttached
 * requires this one back.
 */
using UnityEngine;

[RequireComponent (typeof(RequireAttached))]
public class RequireToAttach : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}
}
