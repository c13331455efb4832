/*
 * Shows frame time, frame rate and screen width in a label, refreshed every 0.1 seconds of real
 * time.
 */
using UnityEngine;
using TMPro;

public class ShowFPS : MonoBehaviour {
	// Update-Interval in seconds
	private float updateInterval = 0.1f;

	private float lastInterval; // Last interval end time
	private int frames = 0; // Frames over current interval

	public TextMeshProUGUI label;

	void Start() {
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
		if ( label != null )
			NGUITools.SetActive(label.gameObject, true);
	}

	void Update() {
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if ( timeNow > lastInterval + updateInterval ) {
			// Averages over the interval: 7 frames in 0.12 seconds give 58.33 FPS and 17.1 ms. The
			// Max keeps the ms division from dividing by zero.
			float fps = frames / (timeNow - lastInterval);
			float ms = 1000.0f / Mathf.Max(fps, 0.00001f);
			if (label != null ) {
				label.text = ms.ToString("f1") + "ms " + fps.ToString("f2") + "FPS " + Screen.width;
			}
			frames = 0;
			lastInterval = timeNow;
		}
	}
}
