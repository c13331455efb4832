/*
 * Shows a world entry with a title and a sprite named by its id, set to width 136. A click flags a
 * world change, queues the travel load window with islandId, and starts loading that territory.
 */
using System.Collections;
using UnityEngine;

public class WorldItem : MonoBehaviour
{
	public UILabel titleLabel;
	public UISprite sprite;
	string worldId;

	public void Initialization(string title, string worldId)
	{
		this.worldId = worldId;
		titleLabel.text = title;
		sprite.spriteName = worldId.ToString();
		sprite.MakePixelPerfect();
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		sprite.SetDimensions(136, 10);
	}

	public void Click()
	{
		App.instance.needChangeWorld = true;
		App.instance.SetChangeWorldName(worldId);

		Hashtable parms = new Hashtable ();
		parms.Add ("islandId", worldId);

		WindowManager.instance.AddWindowToQueue<TravelLoadWindow>(WindowPriority.Normal, parms);

		TravelManager.instance.LoadTerritory(worldId, TravelType.ToOwnIsland);
	}
}
