using UnityEngine;

/// <summary>
/// The arrow that shows the player a unit or a place the help found. There is one at a time: it
/// bobs over its target and goes on the next tap on the island, or after lifeTime seconds.
/// </summary>
public class UnitMarkArrow : MonoBehaviour
{
	public float lifeTime = 5f;

	static UnitMarkArrow current;

	/// <summary>Marks target; with moveCamera the camera first centres on it.</summary>
	public static void MarkWithArrow(GameObject target, bool moveCamera = true)
	{
		if (target == null)
			return;
		if (current != null)
			Destroy(current.gameObject);
		if (moveCamera && MonoSingleton<CameraScale>.Instance != null && MonoSingleton<CameraScale>.Instance.cameraControl != null)
			MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(target);
		GameObject arrow = PrefabsManager.instance.InstantiateUnitMarkArrow();
		if (arrow == null)
			return;
		current = arrow.GetComponent<UnitMarkArrow>() ?? arrow.AddComponent<UnitMarkArrow>();
		arrow.transform.parent = target.transform;
		arrow.transform.localPosition = Cloud.getTopOfSprite(target, arrow, Cloud.CloudPos.BOTTOMCENTER);
	}

	void Start()
	{
		iTween.PunchPosition(gameObject, iTween.Hash("y", 0.3f, "time", 1f, "looptype", iTween.LoopType.loop));
		RaycastThrow.OnMouseDownUnit += Hide;
		Destroy(gameObject, lifeTime);
	}

	void Hide()
	{
		Destroy(gameObject);
	}

	void OnDestroy()
	{
		RaycastThrow.OnMouseDownUnit -= Hide;
		if (current == this)
			current = null;
	}
}
