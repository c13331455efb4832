/*
 * Places speech-bubble objects for UnitDialogBox instances under the TutorialWindow, keyed by each
 * dialog's hash code. Each dialog gets the private position and release methods as callbacks to
 * move or destroy its bubble.
 */
using System.Collections.Generic;
using UnityEngine;

public class TalkDialogManager : MonoBehaviour {

	Dictionary<int,GameObject> table = new Dictionary<int, GameObject>();

	void Awake()
	{
		Instance = this;
	}

	public static TalkDialogManager Instance { get; private set; }

	public void ShowDialog(string message, UnitDialogBox dialog)
	{
		// A dialog that already has a bubble is ignored, including its new message.
		if (!table.ContainsKey (dialog.GetHashCode ())) {
			Window gUI = WindowManager.instance.GetWindow<TutorialWindow> ();

			var obj = NGUITools.AddChild (gUI.gameObject, dialog.DialogPrefab);
			table.Add(dialog.GetHashCode(), obj);
			dialog.released = release;
			dialog.position = position;
			int maxMessageLength = 18;
			int indexLastSpace = 0;
			int currentWordLenght = 0;
			for(int i = 0; i < message.Length; i++)
			{
				if(message[i] == ' ')
				{
					indexLastSpace = i;
				}
				// The counter rises on every pass, including after the rewind to the replaced
				// space. A line break therefore lands on the last space seen whenever the counter
				// hits a multiple of 18. Example: "aaaa bbbb cccc dddd eeee" becomes "aaaa bbbb
				// cccc\ndddd eeee".
				if(currentWordLenght % maxMessageLength == 0 && indexLastSpace > 0)
				{
					message = message.Remove(indexLastSpace, 1);
					message = message.Insert(indexLastSpace, "\n");
					i = indexLastSpace;
					indexLastSpace = 0;
				}
				currentWordLenght++;
			}

			dialog.Initialize(obj, message);
		}
	}

	private void position(UnitDialogBox dialog, Vector3 pos)
	{
		var dialogHash = dialog.GetHashCode ();
		if(table.ContainsKey(dialogHash))
		{
			// Maps the world position through the main camera's viewport onto the UI camera, so
			// the bubble sits over the same screen point.
			var viewport = Camera.main.WorldToViewportPoint(pos);
			var newPos = UICamera.mainCamera.ViewportToWorldPoint(viewport);

			table[dialogHash].transform.position = newPos;
		}
	}

	private void release(UnitDialogBox dialog)
	{
		var dialogHash = dialog.GetHashCode ();
		if(table.ContainsKey(dialogHash))
		{
			var removeObj = table[dialogHash];
			table.Remove(dialogHash);
			Destroy(removeObj.gameObject);
		}
	}
}
