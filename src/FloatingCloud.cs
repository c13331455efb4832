/*
 * Plays the opening effect for a cloud that covers one zone of its parent Island. When the Island
 * raises OnZoneOpen with an id equal to zoneId as text, the cloud plays its explosion particle
 * systems one every half second, waits 2.5 seconds more and destroys itself. Meanwhile a watcher
 * coroutine adds 0.1 seconds per check to each system whose time is above zero. Once a system
 * reaches three seconds, the watcher deactivates it and its child systems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatingCloud : MonoBehaviour
{
    public ParticleSystem[] explosionParticles;
    public int zoneId;
    private Island parentIsland;
    private float coef;

    private float[] particleTime;

    private void Start()
    {
        Initialize();
        Subscribe();
    }

    private void Initialize()
    {
        parentIsland = GetComponentInParent<Island>();
    }

    private void Subscribe()
    {        
        if (parentIsland != null)
        {
            // The event is subscribed only when an Island is found among the parents; without one
            // the cloud never opens.
            parentIsland.OnZoneOpen += ShowPartycles;
        }
    }

    private void ShowPartycles(string mapId)
    {        
        if (zoneId.ToString() == mapId)
        {
            StartCoroutine(OpenZone(true));
        }       
    }

    private IEnumerator OpenZone(bool needPlay)
    {
        StartCoroutine(CheckParticleTime());
        if (needPlay)
        {
            coef = (0.5f) / (explosionParticles.Length * 0.5f / Time.deltaTime);
            foreach (ParticleSystem particle in explosionParticles)
            {
                // A null entry ends the playback loop, so systems after it in the array are not
                // played.
                if (particle == null)
                    break;
                particle.Play();
                yield return new WaitForSeconds(0.5f);
            }
        }
        yield return new WaitForSeconds(2.5f);
        StopCoroutine(CheckParticleTime());
        // Destroying the GameObject also ends the watcher coroutine, because it runs on this
        // component.
        Destroy(gameObject);
    }

    private IEnumerator CheckParticleTime()
    {
        particleTime = new float[explosionParticles.Length];
        for (int i = 0; i < explosionParticles.Length; i++)
        {
            particleTime[i] = 0;
        }

        var PARTICLE_TIME_PLAY = 3;
        var CHECK_TIME = 0.1f;

        while (true)
        {
            yield return new WaitForSeconds(CHECK_TIME);           
            for (int i = 0; i < explosionParticles.Length; i++)
            {
                if (explosionParticles[i].time > 0f)
                {
                    particleTime[i] += CHECK_TIME;

                    if (particleTime[i] >= PARTICLE_TIME_PLAY)
                    {
                        var noPlayChildParticles = explosionParticles[i].GetComponentsInChildren<ParticleSystem>();
                        explosionParticles[i].gameObject.SetActive(false);
                        for (int j = 0; j < noPlayChildParticles.Length; j++)
                        {
                            noPlayChildParticles[j].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
