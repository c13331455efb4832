/*
 * Drives a tutorial hand pointer on the UI canvas. PutHand creates it, and a MoveHand overload
 * converts both end points to UI positions and starts a fade-in at the start point. Each frame,
 * Update advances a state machine through the fadeIn, move and fadeOut flags: fade in, slide to
 * the end point, then either fade out and loop from the start, or in tap mode play a shrinking
 * ring tween and wait for a mouse press before destroying the object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Finger : MonoBehaviour
{

    [SerializeField] private GameObject tutorialFinger;
    [SerializeField] private GameObject tutorialRound;
	private Image fingerImg, roundImg;
    public enum FromType
    {
        RectPosition,
        WorldPosition
    }
    public enum ToType
    {
        RectPosition,
        WorldPosition
    }
    TweenScale roundScale;

    /// <summary>
    /// Per hand, so one MoveHand call sets it only for this Finger.
    /// </summary>
    private bool fadeIn;
    
    private bool fadeOut;

    /// <summary>
    /// Counts FadeIn frames; Update runs its check before FadeIn, so it sees 1 on the fade's second
    /// frame and restarts the ring tween once per fade-in unless tapping.
    /// </summary>
    private int animateRound;
    private FromType _fromType;
    private ToType _toType;
    /// <summary>
    /// Shared by every Finger: UI units moved per frame, not scaled by frame time.
    /// </summary>
    private static float speed = 3f;
    [SerializeField] private float fadeInSpeed = 0.01f;
    [SerializeField] private Vector2 from;
    /// <summary>
    /// Start point, restored at every fade-in so each loop replays the same path.
    /// </summary>
    [SerializeField] private Vector2 fromOld;
    [SerializeField] private Vector2 to;
    [SerializeField]
    private bool move;
    private bool tap;
    private Color fadeInColor = new Color(1, 1, 1, 0);
    private Color fadeOutColor = new Color(1, 1, 1, 1);
    private RectTransform MyRect;
    private void Awake()
    {
        MyRect = GetComponent<RectTransform>();
        roundScale = tutorialRound.GetComponent<TweenScale>();
        roundScale.ResetToBeginning();
    }

    private void Start()
    {
        fingerImg = tutorialFinger.GetComponent<Image>();
        roundImg = tutorialRound.GetComponent<Image>();
        fingerImg.color = fadeInColor;
        roundImg.color = fingerImg.color;
    }

    void Update()
    {
        if (animateRound == 1 && !tap)
        {
            roundScale.ResetToBeginning();
            roundScale.PlayForward();
        }

		// Order matters: a fade-in finishing this frame sets move, so HandMovements takes its
		// first step immediately.
		if (fadeIn) { FadeIn(); }

		if (move) { HandMovements(); }

		if (fadeOut) { FadeOut(); }
    }

    void HandMovements()
    {
        // The rect shows the previous step's position before from advances, so it reaches to one
        // frame after from does; e.g. 7 units away at speed 3, from goes 3, 6, 7 and the rect
        // lands on the fourth frame.
        MyRect.anchoredPosition = from;
        if (MyRect.anchoredPosition != to)
        {
            from = Vector2.MoveTowards(from, to, speed);
        }

        if (MyRect.anchoredPosition == to)
        {
            if (!tap)
            {
                // move stays true, so this repeats each frame until FadeOut completes and clears
                // move.
                fadeOut = true;
            }
            else
            {
                Tap();
            }
        }
    }

    /// <summary>
    /// Stores the start position of the finger and starts the fade-in that precedes the movement
    /// </summary>
    /// <param name="isTap">If true, the finger taps at the end point instead of fading out</param>
    private void MoveHandEnd(bool isTap)
    {
        fadeIn = true;
        fromOld = from;
        tap = isTap;
    }

    public void MoveHand(RectTransform fromPos, RectTransform toPos, bool istap = false)
    {
        from = fromPos.position;
        to = toPos.position;
        _fromType = FromType.RectPosition;
        _toType = ToType.RectPosition;
        
        ConvertPositions(ref from, ref to);
        
        MoveHandEnd(istap);
    }

    public void MoveHand(Vector3 fromPos, Vector3 toPos, bool istap = false)
    {
        // The Vector2 field drops z, so the world point is later projected as if z were 0.
        from = fromPos;
        to = toPos;
        _fromType = FromType.WorldPosition;
        _toType = ToType.WorldPosition;
        
        ConvertPositions(ref from, ref to);
        
        MoveHandEnd(istap);
    }

    public void MoveHand(RectTransform fromPos, Vector3 toPos, bool istap = false)
    {
        from = fromPos.position;
        to = toPos;
        _fromType = FromType.RectPosition;
        _toType = ToType.WorldPosition;
        
        ConvertPositions(ref from, ref to);
        
        MoveHandEnd(istap);
    }

    public void MoveHand(Vector3 fromPos, RectTransform toPos, bool istap = false)
    {
        from = fromPos;
        to = toPos.position;
        _fromType = FromType.WorldPosition;
        _toType = ToType.RectPosition;
        
        ConvertPositions(ref from, ref to);
        
        MoveHandEnd(istap);
    }


    private void FadeIn()
    {
        animateRound++;
        MyRect.anchoredPosition = fromOld;
        from = fromOld;
        // With the default 0.01, alpha reaches 1 after 100 seconds of summed frame time.
        fadeInColor.a += Time.deltaTime * fadeInSpeed;
        fingerImg.color = fadeInColor;
        roundImg.color = fingerImg.color;
        if (fadeInColor.a >= 1)
        {
            fadeIn = false;
            fadeInColor.a = 0;
            move = true;
            fadeOut = false;
            animateRound = 0;
        }
    }
    private void FadeOut()
    {

        fadeOutColor.a -= Time.deltaTime * fadeInSpeed;
        fingerImg.color = fadeOutColor;
        roundImg.color = fingerImg.color;
        if (fingerImg.color.a <= 0)
        {
            fadeOut = false;
            // Loop: the next fade-in jumps back to fromOld and replays the pass.
            fadeIn = true;
            fadeOutColor.a = 1;
            move = false;
        }
    }

    public static Finger PutHand(GameObject handPrefab)
    {
        GameObject obj = Instantiate(handPrefab);
        obj.transform.parent = GameObject.FindWithTag("UI_Canvas").transform;
        // Setting transform.parent keeps world scale, so the local scale is reset to 1 under the
        // canvas.
        obj.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        return obj.GetComponent<Finger>();
    }


    /// <summary>
    /// Enables touch mode
    /// </summary>
    private void Tap()
    {
        move = fadeIn = false;
        fingerImg.color = fadeOutColor;
        roundImg.color = fingerImg.color;
        // One-shot ring shrink from full size to 0.2, starting after 0.3 s and lasting 0.5 s.
        roundScale.@from = Vector3.one;
        roundScale.to = new Vector2(0.2f, 0.2f);
        roundScale.style = UITweener.Style.Once;
        roundScale.delay = 0.3f;
        roundScale.duration = 0.5f;
        roundScale.ResetToBeginning();
        roundScale.PlayForward();
        StartCoroutine(EndTapWait());
    }

    private IEnumerator EndTapWait()
    {
        while (true)
        {
            // Polls once per frame; the hand is destroyed once the primary mouse button is held.
            if (Input.GetMouseButton(0))
            {
                break;
            }

            yield return null;
        }

        Destroy(gameObject);
    }

    private Vector2 WorldPositionToUiPosition(Vector3 _target)
    {
        var position = Camera.main.WorldToScreenPoint(_target);
        var uiPosition = InputScreenUI.PositionUI(position);
        return uiPosition;
    }

    private void ConvertPositions(ref Vector2 From, ref Vector2 To)
    {
        // Rect positions go straight to InputScreenUI.PositionUI; world positions are first
        // projected to screen space via Camera.main.
        To = _toType == ToType.RectPosition ? InputScreenUI.PositionUI(To) : WorldPositionToUiPosition(To);
        From = _fromType == FromType.RectPosition ? InputScreenUI.PositionUI(From) : WorldPositionToUiPosition(From);
    }
}
