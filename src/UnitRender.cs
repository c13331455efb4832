using UnityEngine;

/// <summary>
/// The drawn part of a unit: its sprite renderers and the middle of what they show, where bubbles
/// over the unit are put.
/// </summary>
public class UnitRender : MonoBehaviour
{
	public SpriteRenderer[] GetSpriteRenderer()
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
		return renderers.Length > 0 ? renderers : null;
	}

	/// <summary>The centre of the unit's sprites, in the space of the unit's parent.</summary>
	public Vector3 GetCenter()
	{
		SpriteRenderer[] renderers = GetSpriteRenderer();
		Vector3 centre = transform.position;
		if (renderers != null)
		{
			Bounds bounds = renderers[0].bounds;
			foreach (SpriteRenderer sr in renderers)
				bounds.Encapsulate(sr.bounds);
			centre = bounds.center;
		}
		return transform.parent != null ? transform.parent.InverseTransformPoint(centre) : centre;
	}
}
