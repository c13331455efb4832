/*
 * Fades the alpha of an Image and/or TextMeshProUGUI on this object, and optionally of all such
 * components in its children, between From and To. Init caches the colors and the speed. Play or
 * Reverse then starts a coroutine that adds speed × deltaTime to the cached alphas each frame.
 * Final snaps to the end value for the current direction. Loop and PingPong restart it. Colors are
 * written from the cached copies, so RGB changes made elsewhere after Init are overwritten.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UiTweenAlpha : UiTween
{
    [SerializeField] bool _childInclude;
    [SerializeField] float _From;
    [SerializeField] float _To;
    float _speed;
    Coroutine _cor;
    float _nextPosition;
    int _speedFactor;

    Image _thisImage;
    Color _thisColor;
    Image[] _imageList;
    Color[] _imageColor;

    TextMeshProUGUI _thisText;
    Color _thisTextColor;
    TextMeshProUGUI[] _textList;
    Color[] _textColor;

    float _currentAlpha;

    public override void Init()
    {
        _thisImage = GetComponent<Image>();
        _thisText = GetComponent<TextMeshProUGUI>();

        if (_childInclude)
        {
            _imageList = GetComponentsInChildren<Image>();
            _imageColor = new Color[_imageList.Length];

            _textList = GetComponentsInChildren<TextMeshProUGUI>();
            _textColor = new Color[_textList.Length];
        }

        // Speed is computed before duration and From/To are clamped. Example: From 0, To 1,
        // duration 0 gives 1/0.35 ≈ 2.86 per second, and duration then becomes 0.35.
        if (_duration > 0)
            _speed = (_To - _From) / _duration;
        else
            _speed = (_To - _From) / 0.35f;

        if (_thisImage != null)
            _thisColor = _thisImage.color;

        if (_thisText != null)
            _thisTextColor = _thisText.color;

        if (_childInclude)
        {
            for (int i = 0; i < _imageList.Length; i++)
            {
                _imageColor[i] = _imageList[i].color;
            }

            for (int i = 0; i < _textList.Length; i++)
            {
                _textColor[i] = _textList[i].color;
            }
        }

        // Tracked apart from the components and moved only by ChangeAlpha and SetAlpha.
        _currentAlpha = GetAlpha();
        _duration = Math.Max(0.35f, _duration);

        if (_From < 0)
            _From = 0;

        if (_From > 1)
            _From = 1;

        if (_To < 0)
            _To = 0;

        if (_To > 1)
            _To = 1;
    }

    /// <summary>
    /// Sets the fields, then runs the full Init, which re-caches colors and clamps the values.
    /// </summary>
    public void Init(float From, float To, float duration = 0, bool childInclude = false, LoopType loopType = LoopType.Non)
    {
        _From = From;
        _To = To;
        _duration = duration;
        _childInclude = childInclude;
        _loopType = loopType;

        Init();
    }

    public override void Play(bool absolute = false)
    {
        _tweenUpdateForward = true;

        // Without absolute, the fade continues from the current alpha instead of jumping to From
        // first.
        if (absolute)
        {
            SetAlpha(_From);
        }

        StartUpdate();
    }

    public override void Reverse(bool absolute = false)
    {
        _tweenUpdateForward = false;

        if (absolute)
        {
            SetAlpha(_To);
        }

        StartUpdate();
    }

    void StartUpdate()
    {
        _nextPosition = _tweenUpdateForward ? _To : _From;
        _speedFactor = _tweenUpdateForward ? 1 : -1;

        // After Init, duration is at least 0.35, so the immediate Final branch is reached only
        // while duration is still zero or less.
        if (_duration > 0)
        {
            // Stops any running fade, so only one coroutine changes the alpha at a time.
            if (_cor != null)
                StopCoroutine(_cor);

            _cor = StartCoroutine(TweenUpdate());
            _play = true;
            return;
        }
        Final();
    }

    void OnEnable()
    {
        if (_playAtEnable)
        {
            // Init runs on each enable and re-reads the current colors before playing.
            Init();
            Play(false);
        }
    }

    IEnumerator TweenUpdate()
    {
        OnStartRun();

        // Ends when alpha reaches the target, leaves 0..1 or moves more than 1 from the target.
        // Final then sets the exact end value.
        while (Math.Abs(_currentAlpha - _nextPosition) >= 0 && Math.Abs(_currentAlpha - _nextPosition) <= 1)
        {
            // While paused, the loop keeps yielding without changing the alpha.
            if (_play)
            {
                // Example: speed 2.86 and deltaTime 0.016 give about 0.046 per frame, negated when
                // reversing.
                float step = _speed * Time.deltaTime * _speedFactor;
                ChangeAlpha(step);
                if (_currentAlpha > 1 || _currentAlpha < 0)
                    break;
                if ((step > 0 && _currentAlpha >= _nextPosition) || (step < 0 && _currentAlpha <= _nextPosition))
                    break;
            }
            yield return null;
        }

        Final();

        // Loop restarts in the same direction and PingPong flips it. Neither resets the alpha
        // first.
        if (_loopType == LoopType.Loop)
        {
            if (_tweenUpdateForward)
                Play(false);
            else
                Reverse(false);
        }

        else if (_loopType == LoopType.PingPong)
        {
            if (_tweenUpdateForward)
                Reverse(false);
            else
                Play(false);
        }
    }

    public override void Final()
    {
        // Always raises OnEnd, whether reached from the coroutine, StartUpdate or the reset
        // methods.
        SetAlpha(_tweenUpdateForward ? _To : _From);
        OnEndRun();
    }

    private void ChangeAlpha(float addAlpha)
    {
        if (_thisImage != null)
        {
            _thisColor.a += addAlpha;
            _thisImage.color = _thisColor;
        }

        if (_thisText != null)
        {
            _thisTextColor.a += addAlpha;
            _thisText.color = _thisTextColor;
        }

        if (_childInclude)
        {
            for (int i = 0; i < _imageList.Length; i++)
            {
                _imageColor[i].a += addAlpha;
                _imageList[i].color = _imageColor[i];
            }
            for (int i = 0; i < _textList.Length; i++)
            {
                _textColor[i].a += addAlpha;
                _textList[i].color = _textColor[i];
            }
        }

        _currentAlpha += addAlpha;
    }

    private void SetAlpha(float setAlpha)
    {
        if (_thisImage != null)
        {
            _thisColor.a = setAlpha;
            _thisImage.color = _thisColor;
        }

        if (_thisText != null)
        {
            _thisTextColor.a = setAlpha;
            _thisText.color = _thisTextColor;
        }

        if (_childInclude)
        {
            for (int i = 0; i < _imageList.Length; i++)
            {
                _imageColor[i].a = setAlpha;
                _imageList[i].color = _imageColor[i];
            }
            for (int i = 0; i < _textList.Length; i++)
            {
                _textColor[i].a = setAlpha;
                _textList[i].color = _textColor[i];
            }
        }

        _currentAlpha = setAlpha;
    }

    /// <summary>
    /// Reads the own Image first, then the own text, then the first child image, then the first
    /// child text. It returns -1 if none exists.
    /// </summary>
    private float GetAlpha()
    {
        if (_thisImage != null)
            return _thisColor.a;

        if (_thisText != null)
            return _thisTextColor.a;

        if (_childInclude)
        {
            for (int i = 0; i < _imageList.Length; i++)
            {
                return _imageColor[i].a;
            }

            for (int i = 0; i < _textList.Length; i++)
            {
                return _textColor[i].a;
            }
        }

        return -1;
    }

    public override void SetFrom()
    {

    }

    public override void SetTo()
    {

    }

    
}
