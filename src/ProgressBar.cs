using UnityEngine;

/*
 * This file contains the basic logic for the progress bar
 */
public class ProgressBar : MonoBehaviour
{
	public GameObject FillBar;

	public float Progress;

	private void Start()
	{
		// Starts empty.
		SetProgress(0f);
	}

	/// <summary>
	/// Shows or hides the bar
	/// </summary>
	/// <param name="on_off"></param>
	public void SwitchBar(bool on_off)
	{
		gameObject.SetActive(on_off);
	}

	/// <summary>
	/// Setters
	/// </summary>
	/// <param name="prog"></param>
	public void SetProgress(float prog)
	{
		// Clamped to 0..1, so 1.4 shows full and Progress reads 1. Only the x scale changes, so
		// FillBar's pivot decides which side it grows from.
		var prog_normal = Mathf.Clamp01(prog);
		var old_scale = FillBar.transform.localScale;
		old_scale.x = prog_normal;

		FillBar.transform.localScale = old_scale;
		Progress = prog_normal;
	}

}
