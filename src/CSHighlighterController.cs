using UnityEngine;

/// <summary>
/// The fog over a closed zone of the island. A tap lights it up for a moment and asks to open
/// the zone (WindowManagerHelper.OpenZoneWindow); once the zone is open the fog goes.
/// </summary>
public class CSHighlighterController : MonoBehaviour
{
	public Color highlightColor = new Color(1f, 1f, 0.7f, 1f);
	public float highlightTime = 0.3f;

	int zoneSid;
	SpriteRenderer[] sprites;
	Color[] normalColors;
	bool lit;

	public void InitHighlighter(int zoneSid)
	{
		this.zoneSid = zoneSid;
		sprites = GetComponentsInChildren<SpriteRenderer>(true);
		normalColors = new Color[sprites.Length];
		for (int i = 0; i < sprites.Length; i++)
			normalColors[i] = sprites[i].color;
	}

	/// <summary>
	/// A tap on the zone: the fog lights up and the zone's window is asked for; unless stayLit,
	/// the light goes after highlightTime.
	/// </summary>
	public void HighlightZone(bool stayLit)
	{
		if (sprites == null)
			InitHighlighter(zoneSid);
		foreach (SpriteRenderer sr in sprites)
			sr.color = highlightColor;
		lit = true;
		if (!stayLit)
			Invoke("UnhighlightSprite", highlightTime);
		if (zoneSid != 0)
			WindowManager.instance.helper.OpenZoneWindow(zoneSid);
	}

	public void UnhighlightSprite()
	{
		CancelInvoke("UnhighlightSprite");
		if (!lit || sprites == null)
			return;
		for (int i = 0; i < sprites.Length; i++)
		{
			if (sprites[i] != null)
				sprites[i].color = normalColors[i];
		}
		lit = false;
	}

	/// <summary>The zone was opened: its fog goes.</summary>
	public void DestroyObject()
	{
		CancelInvoke("UnhighlightSprite");
		Destroy(gameObject);
	}
}
