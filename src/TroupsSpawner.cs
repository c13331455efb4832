using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The troops that swim across the scene for ambience (EffectsManager sets how many). Each troop
/// goes from one side zone to the other and back.
/// </summary>
public class TroupsSpawner : MonoBehaviour
{
	public List<GameObject> prefabs;
	public int poolSize = 3;
	public GameObject LeftSide;
	public GameObject RightSide;
	public float speed = 1f;

	private readonly List<Troup> troupsPool = new List<Troup>();

	/// <summary>Destroys the troops there are and builds poolSize new ones from random prefabs.</summary>
	public void Init()
	{
		foreach (Troup troup in troupsPool)
		{
			if (troup != null)
				Destroy(troup.gameObject);
		}
		troupsPool.Clear();
		for (int i = 0; i < poolSize && prefabs.Count > 0; i++)
		{
			GameObject obj = Instantiate(prefabs[Random.Range(0, prefabs.Count)], Vector3.zero, Quaternion.identity, transform);
			Troup troup = obj.GetComponentInChildren<Troup>() ?? obj.AddComponent<Troup>();
			troup.transform.position = RandomPoint(Random.Range(0, 2) == 0 ? LeftSide : RightSide, troup.transform.position.z);
			troup.Init(this);
			troupsPool.Add(troup);
		}
	}

	/// <summary>A point in the side zone across from where the troop is.</summary>
	public Vector3 GetPositionToMove(Vector3 currentPosition)
	{
		bool onLeft = Vector3.Distance(currentPosition, LeftSide.transform.position) < Vector3.Distance(currentPosition, RightSide.transform.position);
		return RandomPoint(onLeft ? RightSide : LeftSide, currentPosition.z);
	}

	// A side zone is its object's lossyScale around its position.
	static Vector3 RandomPoint(GameObject side, float z)
	{
		Vector3 c = side.transform.position;
		Vector3 s = side.transform.lossyScale;
		return new Vector3(Random.Range(c.x - s.x / 2, c.x + s.x / 2), Random.Range(c.y - s.y / 2, c.y + s.y / 2), z);
	}
}
