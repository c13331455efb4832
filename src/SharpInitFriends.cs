/*
 * Waits one frame after start, then initializes the linked scroll.
 */
using System.Collections;
using UnityEngine;

public class SharpInitFriends : MonoBehaviour {

	public SharpScroll shScroll;
	// Use this for initialization

	IEnumerator Start () {
		yield return null;
		shScroll.InitializeScroll();

	}
}
