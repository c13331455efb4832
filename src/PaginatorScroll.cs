/*
 * Keeps an NGUI scroll of page buttons centered on the selected button and shows or hides its
 * arrows. With 9 or fewer buttons the scroll and both arrows are off. Initialization must run
 * before UpdateButtonScroll.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaginatorScroll : MonoBehaviour {

	[SerializeField] private UIScrollView scroll = null;
	private List<GameObject> allButtonsObjects;
	private UICenterOnChild centerOnCh;
	private UIGrid grid;
	public GameObject leftArrow;
	public GameObject rightArrow;

	void Start() {

		centerOnCh = GetComponentInChildren<UICenterOnChild> ();
		grid = scroll.GetComponentInChildren<UIGrid> ();
	}

	public void Initialization (List<GameObject> buttons) {
		
		allButtonsObjects = buttons;
	}

	/// <summary>
	/// buttonNumber is 1-based and clamped to 5 through count minus 4. Example with 20 buttons: 3
	/// hides the left arrow and centers index 4; 18 hides the right arrow and centers index 15.
	/// </summary>
	public void UpdateButtonScroll (int buttonNumber) {

		if (allButtonsObjects.Count <= 9) {

			NGUITools.SetActive (leftArrow, false);
			NGUITools.SetActive (rightArrow, false);

			if (scroll.enabled) {
				scroll.enabled = false;
			}
			return;
		}
		NGUITools.SetActive (leftArrow, true);
		NGUITools.SetActive (rightArrow, true);

		scroll.enabled = true;

		// only 5 buttons will be shown
		if (buttonNumber <= 5) {
			NGUITools.SetActive (leftArrow, false);

		} else if (buttonNumber >= allButtonsObjects.Count - 4) {
			
			NGUITools.SetActive (rightArrow, false);
		}

		if (buttonNumber < 5) {
			buttonNumber = 5;	// pretty button - 1 :)
		} else if (buttonNumber > allButtonsObjects.Count - 4) {
			buttonNumber = allButtonsObjects.Count - 4;
		}

		centerOnCh.CenterOn (allButtonsObjects[buttonNumber - 1].transform);

	}
}
