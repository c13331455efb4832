/*
 * Scene singleton exposing shared outline and falling-sprite materials and the main font, found by
 * a scene search on first access and cached.
 */
using UnityEngine;

public class MaterialManager : MonoBehaviour {
	private static MaterialManager _instance;

	public Material outlineMaterial;
	public Material fallingSpriteMaterial;
	public Font mainFont;

	public static MaterialManager instance{
		get{
			if (_instance==null){
				_instance = FindObjectOfType<MaterialManager>();
			}
			return _instance;
		}
	}
}
