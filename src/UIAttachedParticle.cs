/*
 * Plays a particle system and makes it follow a target transform. ShowParticle stores the target,
 * starts playback and starts a coroutine that copies the target's world position each frame.
 * HideParticle stops both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIAttachedParticle : MonoBehaviour
{

    #region Variables

    public ParticleSystem ParticleSystem;

    private Transform _attachedTransform;

    private Coroutine _updateRoutine;

    #endregion

    #region Properties

    public bool IsPlay
    {
        get { return ParticleSystem.isPlaying; }
    }

    #endregion

    #region Methods

    public void ShowParticle(Transform attachedTransform)
    {
        _attachedTransform = attachedTransform;
        PlayParticle();
    }

    public void HideParticle()
    {
        StopParticle();
    }

    #endregion

    #region Helpers

    public IEnumerator UpdateTransformChange()
    {
        while (true)
        {
            transform.position = _attachedTransform.transform.position;

            // Waiting for end of frame applies the copy after that frame's updates have moved the
            // target.
            yield return new WaitForEndOfFrame();
        }
    }

    private void PlayParticle()
    {
        ParticleSystem.Play();
        // The earlier routine is stopped first, so a repeated ShowParticle leaves only one
        // follower running.
        if (_updateRoutine != null) StopCoroutine(_updateRoutine);
        _updateRoutine = StartCoroutine(UpdateTransformChange());
    }

    private void StopParticle()
    {
        if (ParticleSystem.isPlaying)
        {
            ParticleSystem.Stop();
        }

        if (_updateRoutine != null)
        {
            StopCoroutine(_updateRoutine);
            // Clearing the handle lets a later PlayParticle see that no routine is running.
            _updateRoutine = null;
        }
    }

    #endregion

}
