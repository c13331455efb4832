/*
 * Reminds low-level players to open a quest. Below level 7 it waits 60 s, then puts an arrow tip
 * on the first quest grid item if the player is level 3 or higher. The arrow stays hidden while
 * any window is queued. Opening a window removes the arrow and stops the wait, and the next window
 * close restarts the reminder. At level 7 or above the component removes itself.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NewbieQuestReminder : MonoBehaviour {

	const float WAIT_TIME = 60;
	const int MIN_LVL = 3;
	const int MAX_LVL = 7;

	QuestWindow questWindow;
	UISprite sprite;
	Tip arrow;

	public UIGrid questGrid;
	public GameObject arrowQuestPrefab;

	void Start() {
		if (questGrid != null) {
			StartCoroutine(RemindToDoQuest());
		}
	}

	public IEnumerator RemindToDoQuest() {
		// Only one open subscription exists at a time, because the handler removes itself before
		// subscribing the close handler, which starts the next run.
		Window.OnOpenWindow += questWindowOpenHandler;
		if (User.instance.userLevel < MAX_LVL) {
			yield return new WaitForSeconds(WAIT_TIME);
			GameObject item = questGrid.GetChild(0).gameObject;
			if (User.instance.userLevel >= MIN_LVL && item != null) {
				var widget = item.GetComponent<UIWidget>();
				arrow = Tip.PutTipUI(item, arrowQuestPrefab, 
					"parSize", new Vector2(widget.width, widget.height),
					"dir", ArrowUITip.Direction.Right,
					"text", string.Empty);
				sprite = arrow.GetComponent<UISprite>();
				// The arrow is created hidden and shown only once WindowManager's queue is empty,
				// so it does not appear over queued windows.
				sprite.enabled = false;
				NGUITools.SetActiveChildren(arrow.gameObject, false);
				while (WindowManager.instance.WindowsQueue.Count > 0) {
					yield return null;
				}
				sprite.enabled = true;
				NGUITools.SetActiveChildren(arrow.gameObject, true);
			}
		} else {
			Destroy(this);
		}
	}

	void questWindowOpenHandler(Window wnd) {
		Window.OnOpenWindow -= questWindowOpenHandler;
		Window.OnCloseWindow += questWindowCloseHandler;
		if (arrow != null) {
			Destroy(arrow.gameObject);
		}
		// Stops the pending wait so no arrow appears while the window is open.
		StopAllCoroutines();
	}

	void questWindowCloseHandler(Window wnd, bool CascadeClose) {
		Window.OnCloseWindow -= questWindowCloseHandler;
		StartCoroutine(RemindToDoQuest());
	}

	void OnDestroy() {
		// Unsubscribes the open handler so the static event does not call a destroyed component.
		Window.OnOpenWindow -= questWindowOpenHandler;
	}

}
