using System;
using UnityEngine;

/// <summary>
/// A unit's speech bubble. TalkDialogManager makes the bubble (from DialogPrefab, on the tutorial
/// window) and hands back how to move and remove it; the bubble then follows the unit on screen
/// and goes after showTime seconds.
/// </summary>
public class UnitDialogBox : MonoBehaviour
{
	public GameObject DialogPrefab;
	/// <summary>Where the bubble points, from the unit's position.</summary>
	public Vector3 offset = new Vector3(0f, 1.5f, 0f);
	public float showTime = 4f;

	/// <summary>Set by TalkDialogManager: moves the bubble to a world point.</summary>
	public Action<UnitDialogBox, Vector3> position;
	/// <summary>Set by TalkDialogManager: removes the bubble.</summary>
	public Action<UnitDialogBox> released;

	GameObject bubble;
	float leftTime;

	public void Initialize(GameObject obj, string message)
	{
		bubble = obj;
		UILabel label = obj.GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = message;
		leftTime = showTime;
		Follow();
	}

	void LateUpdate()
	{
		if (bubble == null)
			return;
		leftTime -= Time.deltaTime;
		if (leftTime <= 0)
			Release();
		else
			Follow();
	}

	void Follow()
	{
		if (position != null)
			position(this, transform.position + offset);
	}

	void Release()
	{
		bubble = null;
		if (released != null)
			released(this);
	}

	void OnDestroy()
	{
		if (bubble != null)
			Release();
	}
}
