using UnityEngine;

public class Parent : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Virtual so subclasses can override it. The base only logs a warning.
	/// </summary>
	public virtual void MyToString() {
		Debug.LogWarning("Parent");
	}
}
