using UnityEngine;

public class AdminFileLoader : MonoBehaviour {
    public string adminFile;	
	// Use this for initialization
	void Start () {
        // Keeps this object, and its adminFile, alive across scene loads.
        DontDestroyOnLoad(gameObject);
	}
 
}
