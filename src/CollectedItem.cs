using System.Collections;
using UnityEngine;

/// <summary>
/// An item icon on the interface that bursts out and flies up to the top panel, where the stock
/// counts it, then goes away.
/// </summary>
public class CollectedItem : MonoBehaviour
{
	public const float FLY_TIME = 1f;
	public const float FLY_HEIGHT = 600f;

	public int sid;
	/// <summary>An achievement's icon is set on the prefab and kept.</summary>
	public bool achievement;

	public void Fly()
	{
		if (!achievement)
		{
			UI2DSprite icon = GetComponentInChildren<UI2DSprite>();
			if (icon != null)
				icon.sprite2D = SpriteManager.instance.GetSprite(sid.ToString());
		}
		iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition + new Vector3(0f, FLY_HEIGHT, 0f), "islocal", true, "time", FLY_TIME, "easetype", iTween.EaseType.linear, "oncomplete", "Arrived", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Waits delay seconds, pops the item out by offset, keeps it shown for time seconds, then it
	/// flies up (fly) or goes away where it is.
	/// </summary>
	public IEnumerator boom(bool fly, Vector3 offset, float time, int delay = 0)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);
		transform.localPosition += offset;
		iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.5f));
		yield return new WaitForSeconds(time);
		if (fly)
			Fly();
		else
			Destroy(gameObject);
	}

	private void Arrived()
	{
		Destroy(gameObject);
	}
}
