using UnityEngine;

/// <summary>
/// Finds the grid cell of the current island under a point of the screen: the ray of the main
/// camera meets the island's plane, and the isometric position is turned back into a cell.
/// </summary>
public static class RaycastSingle
{
	/// <summary>
	/// The cell under the pointer, or under the middle of the screen (where a unit from the shop
	/// or the stock appears).
	/// </summary>
	public static Vector2Int GetPositionInGrid(bool atPointer = false)
	{
		Vector3 screen = atPointer ? Input.mousePosition : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		return GetPositionInGrid(screen, WorldManager.instance.currentIsland);
	}

	public static Vector2Int GetPositionInGrid(Vector3 screenPosition, Island island)
	{
		Camera camera = Camera.main;
		if (camera == null || island == null)
			return new Vector2Int(0, 0);
		Ray ray = camera.ScreenPointToRay(screenPosition);
		float planeZ = island.transform.position.z;
		Vector3 world = ray.origin;
		if (Mathf.Abs(ray.direction.z) > 1e-6f)
			world = ray.origin + ray.direction * ((planeZ - ray.origin.z) / ray.direction.z);
		Vector3 local = island.transform.InverseTransformPoint(world);
		// ConvertToUnityDimention mirrors both axes, so the inverse takes the mirrored point.
		Vector2 cell = Island.ConvertToGridPosition(new Vector2(-local.x, -local.y));
		int x = Mathf.Clamp(Mathf.RoundToInt(cell.x), 0, Mathf.Max(0, island.cells - 1));
		int y = Mathf.Clamp(Mathf.RoundToInt(cell.y), 0, Mathf.Max(0, island.rows - 1));
		return new Vector2Int(x, y);
	}
}
