/*
 * Base for UI tweens. It holds the serialized settings, the direction flag and the play flag, and
 * offers start, end, pause and play events that subclasses raise through the protected run
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

[SerializeField]
public abstract class UiTween : MonoBehaviour
{
    [SerializeField] protected bool _playAtEnable = false;
    [SerializeField] protected bool _tweenUpdateForward = true;
    [SerializeField] protected LoopType _loopType;

    [Space]
    [SerializeField] protected float _duration;
    protected float _timer;
    public bool _play;

    public abstract void Final();
    public abstract void Init();
    public abstract void Play(bool absolute);
    public abstract void Reverse(bool absolute);
    public abstract void SetFrom();
    public abstract void SetTo();

    public delegate void EndTween();
    public event EndTween OnEnd;

    protected void OnEndRun()
    {
        if (OnEnd != null)
            OnEnd();
    }

    public delegate void StartTween();
    public event StartTween OnStart;
    protected void OnStartRun()
    {
        if (OnStart != null)
            OnStart();
    }

    public delegate void PauseTween();
    public event PauseTween OnPause;
    protected void OnPauseRun()
    {
        if (OnPause != null)
            OnPause();
    }

    public delegate void PlayTween();
    public event PlayTween OnPlay;
    protected void OnPlayRun()
    {
        if (OnPlay != null)
            OnPlay();
    }

    public void Pause()
    {
        // Toggles the play flag. Going from playing to stopped raises OnPause; going from stopped
        // to playing raises OnPlay.
        _play = !_play;
        if (!_play)
            OnPauseRun();
        else
            OnPlayRun();
    }

    public void ResetToStart()
    {
        // Setting the direction backwards before Final makes the alpha subclass write its From
        // value; ResetToEnd writes To.
        _tweenUpdateForward = false;
        Final();
    }

    public void ResetToEnd()
    {
        _tweenUpdateForward = true;
        Final();
    }
}
