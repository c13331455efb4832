using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows items spent on a unit: each icon drops from the unit and fades, then the effect removes
/// itself.
/// </summary>
public class FallingProduct : MonoBehaviour
{
	public const float FALL_TIME = 1f;

	/// <summary>
	/// Only the keys are drawn as icons; the counts are never shown.
	/// </summary>
	public void WriteSoloMessage(Dictionary<int, int> items, GameObject parent)
	{
		transform.parent = parent.transform;
		transform.position = parent.transform.position;
		float shift = 0f;
		foreach (KeyValuePair<int, int> item in items)
		{
			GameObject icon = new GameObject("Falling" + item.Key);
			icon.transform.parent = transform;
			// Icons start one unit above the parent, 0.4 units apart, so the third sits at x 0.8.
			icon.transform.localPosition = new Vector3(shift, 1f, 0f);
			SpriteRenderer sr = icon.AddComponent<SpriteRenderer>();
			sr.sprite = SpriteManager.instance.GetSprite(item.Key.ToString());
			SpriteRenderer parentRenderer = parent.GetComponentInChildren<SpriteRenderer>();
			if (parentRenderer != null)
			{
				sr.sortingLayerName = parentRenderer.sortingLayerName;
				// Five orders above the unit's first sprite, so the icons draw in front of it.
				sr.sortingOrder = parentRenderer.sortingOrder + 5;
			}
			iTween.MoveTo(icon, iTween.Hash("y", icon.transform.position.y - 1f, "time", FALL_TIME, "easetype", iTween.EaseType.linear));
			iTween.ColorTo(icon, iTween.Hash("a", 0f, "time", FALL_TIME));
			shift += 0.4f;
		}
		// Destroys the effect with its icons when the one-second fall ends.
		Destroy(gameObject, FALL_TIME);
	}
}
