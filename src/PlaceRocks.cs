using UnityEngine;

/// <summary>
/// Класс отвечает за спавн камней на поле
/// </summary>
public class PlaceRocks : MonoBehaviour {
	public GameObject[] rocks; // Камни
	public int rockCount; // Количество камней
	public Transform first;
	public Transform second;
	public string sortingLayerName;
	public int sortingOrderMin;
	public int sortingOrderMax;

	// Use this for initialization
	void Start () {
		CreateRandomRocks();
	}

	void CreateRandomRocks()
	{
		// Each rock uses a random prefab and a random point in the box spanned by first and
		// second.
		for (int k=0; k<rockCount; k++) {
			GameObject roc = rocks[Random.Range(0, rocks.Length)];
			
			var vec = new Vector3(Random.Range(first.position.x, second.position.x),
			                      Random.Range(first.position.y, second.position.y),
			                      Random.Range(first.position.z, second.position.z));
			
			// creating rock
			GameObject r = Instantiate(roc, vec, Quaternion.identity);
			// Tilts every rock 30 degrees about X.
			r.transform.Rotate(new Vector3(-30, 0, 0));
			// changing sorting rules
			var spriteRenderer = r.GetComponent<SpriteRenderer>();
			spriteRenderer.sortingLayerName = sortingLayerName;
			// Order comes from distance along z, truncated: z = -12.7 gives order 12.
			spriteRenderer.sortingOrder = (int)Mathf.Abs(r.transform.position.z);
		}
	}
}
