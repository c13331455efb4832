using UnityEngine;

/// <summary>
/// Public string fields are serialized by Unity and can be set in the Inspector.
/// </summary>
public class ObjectGenerator : MonoBehaviour {
    public string mainType;
	public string id;
	
	void Start () {
	}	
	
	// Update is called once per frame
	void Update () {
	}
}
