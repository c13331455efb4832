/*
 * Plays effects from randomly chosen areas one at a time. After a random delay between
 * minDelayTime and maxDelayTime it starts one area, and when that area reports its effect finished
 * it waits again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FXAreaManagerDemo : MonoBehaviour
{
	public FXArea[] fxArea;
	private FXArea curArea;
	public float minDelayTime = 10f;
	public float maxDelayTime = 60f;

	void Start()
	{
		if (fxArea.Length == 0) {
			return;
		}

		foreach (var area in fxArea) {
			area.Initialize();
		}
		StartCoroutine(waitForStart());
	}

	void StartNewArea()
	{
		// The integer overload excludes the maximum, so three areas give indices 0 to 2.
		int rand = Random.Range(0, fxArea.Length);
		curArea = fxArea[rand];
		curArea.FXFinished += new System.EventHandler(fxFinishHandler);
		
		curArea.CreateFX();
	}

	void fxFinishHandler(object sender, System.EventArgs e)
	{
		curArea.FXFinished -= new System.EventHandler(fxFinishHandler);
		StartCoroutine(waitForStart());
	}
	
	IEnumerator waitForStart()
	{
		float time = Random.Range(minDelayTime, maxDelayTime);
		yield return new WaitForSeconds(time);
		StartNewArea();
	}
}
