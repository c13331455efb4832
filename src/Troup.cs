using UnityEngine;

/// <summary>One troop of TroupsSpawner: it swims to a point across the scene, faces where it goes, and turns back.</summary>
public class Troup : MonoBehaviour
{
	TroupsSpawner spawner;
	Vector3 target;

	public void Init(TroupsSpawner owner)
	{
		spawner = owner;
		NextTarget();
	}

	void Update()
	{
		if (spawner == null)
			return;
		Vector3 way = target - transform.position;
		float step = spawner.speed * Time.deltaTime;
		if (way.magnitude <= step)
		{
			transform.position = target;
			NextTarget();
		}
		else
			transform.position += way.normalized * step;
	}

	void NextTarget()
	{
		target = spawner.GetPositionToMove(transform.position);
		Replace.ScaleX(transform, target.x < transform.position.x);
	}
}
