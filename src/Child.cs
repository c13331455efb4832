/*
 * Extends Parent with an empty private OnClick and adds nothing else.
 */
using UnityEngine;

public class Child : Parent {
	private void OnClick() {
	}
}
