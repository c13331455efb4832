/*
 * Replays the attached particle system again and again: first after its duration plus start delay,
 * then every 0.8 to 1.2 seconds, a new random interval each time.
 */
using UnityEngine;
using System;

public class ParticleRandomEmission : MonoBehaviour
{
	private ParticleSystem particle;
	private const float minDuration = .8f;
	private const float maxDuration = 1.2f;

    private float curDurationTime = 1;

	void Start ()
    {
		particle = GetComponent<ParticleSystem>();
		curDurationTime = (particle.duration + particle.startDelay);
		Invoke("GenerateNewDuration", curDurationTime);
	}
	
	private void GenerateNewDuration()
    {
		curDurationTime = UnityEngine.Random.Range(minDuration, maxDuration);
		particle.Play();
		Invoke("GenerateNewDuration", curDurationTime);
	}
}
