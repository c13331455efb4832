/*
 * Instantiates UI prefabs under a parent and resets their RectTransform position and scale.
 */
using UnityEngine;

public static class UITools
{
    public static char BadSymbol = '\u200B';

	public static void Normalize(GameObject obj)
	{
		RectTransform rt = obj.GetComponent<RectTransform>();
		rt.anchoredPosition = Vector2.zero;
		rt.localScale = Vector3.one;
	}

	public static GameObject AddChildUI(GameObject parent, GameObject prefab)
	{
		GameObject result = GameObject.Instantiate(prefab);
		// Re-parenting and normalizing happen only with a parent, and Normalize needs a
		// RectTransform on the instance.
		if(result != null && parent != null)
		{
			result.transform.parent = parent.transform;
			UITools.Normalize(result);
		}
		return result;
	}
}
