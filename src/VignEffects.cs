using UnityEngine;

public class VignEffects : MonoBehaviour {
	public GameObject Corners;

	private Material Mt;
	private float Previous;
	private float Current;
	
	// Use this for initialization
	void Start () {
		// Width scale equals the aspect ratio, so 1920x1080 gives 1.78.
		Corners.transform.localScale = new Vector3( Screen.width*1f/Screen.height*1f, 1f, 1f);
        Mt = Resources.Load<Material>("ResourcesMaterial");
    }
	
	// Update is called once per frame
	void Update () {
		// Local z of -15 puts the overlay at 2.2; z of 0 puts it at 1.2.
		Corners.transform.localPosition = new Vector3( 0f,0f,-1f*(gameObject.transform.localPosition.z+15f)/6f*0.4f+2.2f );
	}
}
