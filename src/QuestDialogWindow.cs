/*
 * Shows a quest's description as a sequence of speech bubbles, each with a character portrait,
 * revealed one at a time. OpenWindow splits the localized text on the markers "0:" to "31:" into
 * PhraseCase entries and reads a digit before each colon as that phrase's character. Init then
 * fills texts and portraits, and Play resets state and shows the first bubble. Each bubble's
 * position tween finish calls DelayInPhraseRun, which waits in real time and calls NextPhrase, so
 * the bubbles chain until every phrase is shown. The OK button then slides in, and NextButton
 * reports a "read" action and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestDialogWindow : Window
{
    [SerializeField]
    private int init_questID;
    [SerializeField]
    private TextMeshProUGUI okButtonLabel;
    [SerializeField]
    private GameObject fade;
    [SerializeField]
    private UILabel questDescription;
    [SerializeField]
    private TutorialButton tutorialbuttonclose;
    private Sprite loadedSprite;
    [SerializeField]
    private bool dialogReady;
    [SerializeField]
    private bool skipDialog;
    [SerializeField]
    private float _delaySec;
    [SerializeField]
    private float _spaceBetweenDialogCase = 240f;
    [SerializeField]
    private float _durationMove = 0.3f;
    [SerializeField]
    private float _durationAlpha = 0.8f;
    [SerializeField]
    private List<PhraseCase> _phrase;

    [SerializeField]
    private RectTransform[] _dialogCase;
    [SerializeField]
    private Image[] _hcaracterIcon;
    [SerializeField]
    private TextMeshProUGUI[] _text;
    private bool _endDialog;

    [SerializeField]
    private Button _okButton;

    private int _currentPhrase;

    private bool _skipDialog;

    private bool _isInit;

    private Coroutine _coroutine;

    private int _ignoredFinishes;

    private List<string> Replics = new List<string>();
    private List<GameObject> DialogPart = new List<GameObject>();
    /// <summary>
    /// Holds the 32 phrase markers "0:" through "31:" that are built in Awake and used to split the
    /// description.
    /// </summary>
    private string[] stringSeparators = new string[32];

    public event EventHandler<QuestEventArgs> WindowEnabledEvent;

    private void Awake()
    {
        // Split with these markers drops the marker text. "11:" is its own entry, so two-digit
        // numbers up to 31 are removed whole.
        for (int i = 0; i < 32; i++)
        {
            stringSeparators[i] = i + ":";
        }

        okButtonLabel.text = Lang.localeDictionary["flash:1382952380298"];
    }

    public void Help()
    {
        if (UserController.instance.isTutorial)
        {
            // Used only in the tutorial. It reuses a TutorialButton already on the OK button or
            // adds one, then shows its arrow so the player is pointed at the close button.
            tutorialbuttonclose = _okButton.gameObject.GetComponent<TutorialButton>();
            if (tutorialbuttonclose == null)
            {
                tutorialbuttonclose = _okButton.gameObject.AddComponent<TutorialButton>();
            }
            tutorialbuttonclose.AddArrow();
            tutorialbuttonclose.CheckButton();
        }
    }

    public override void OpenWindow(int id, System.Collections.Hashtable contentParams)
    {
        base.OpenWindow(id, null);

        _phrase = new List<PhraseCase>();

        // The quest id may come as any object. It is turned to a string and parsed to an int.
        init_questID = int.Parse(contentParams["questId"].ToString());

        if (WindowEnabledEvent != null)
        {
            WindowEnabledEvent(this, new QuestEventArgs { QuestID = init_questID });
        }

        string description = Locale.__e("quests:" + init_questID + ":description"); // Текст квеста
        // RemoveEmptyEntries drops the empty piece before a leading marker. For example, "1:Hello
        // 3:Hi" becomes "Hello " and "Hi".
        string[] var = description.Split(stringSeparators, System.StringSplitOptions.RemoveEmptyEntries);
        // This is the two-character text backslash plus n, not a newline. Each phrase has it
        // removed.
        string clearIt = "\\n";

        for (int i = 0; i < var.Length; i++)
        {
            var[i] = var[i].Replace(clearIt, string.Empty);

            PhraseCase oneLinee;
            // Every phrase starts with the quest's own character. Id 15 is shown with character
            // 3's portrait.
            oneLinee = new PhraseCase()
            {
                HaracterId = QuestManager.instance.GetQuestData().GetQuest(init_questID).character,
                Phrase = var[i]
            };
            if (oneLinee.HaracterId == 15 || oneLinee.HaracterId == 3)
            {
                oneLinee.HaracterId = 3;
            }

            _phrase.Add(oneLinee);
        }

        // During the tutorial every button but OK is turned off, so the dialog can only end
        // through NextButton.
        Button[] buttons = base.gameObject.GetComponentsInChildren<Button>();
        foreach (Button btn in buttons)
        {
            if (btn != _okButton)
            {
                btn.enabled = !UserController.instance.isTutorial;
            }
        }

        #region Голоса из квеста

        // Up to six colons are examined in order. Only the single character just before each colon
        // is read, so "12:" assigns character 2. For "1:Hi 4:Yo" the colons follow '1' and '4', so
        // phrase 0 gets character 1 and phrase 1 gets character 4. A colon with no digit before it
        // uses up one of the six tries without moving to the next phrase.
        int[] sort = new int[10];
        int sortCounter = -1;

        int placeholder = 0;
        int step = 0;
        for (int i = 0; i < 6; i++)
        {
            sortCounter = description.IndexOf(":", step); //находит :
            step = sortCounter + 1; //запоминает позицию :

            if (sortCounter >= 0 && placeholder < _phrase.Count)
            {

                int tmp;
                if (int.TryParse(description[sortCounter - 1].ToString(), out tmp))
                {
                    sort[placeholder] = tmp;
                    PhraseCase oneLinee_t = _phrase[placeholder];
                    oneLinee_t = new PhraseCase()
                    {
                        HaracterId = tmp,
                        Phrase = oneLinee_t.Phrase
                    };
                    _phrase[placeholder] = oneLinee_t;
                    placeholder++;
                }
            }
        }

        // Если считать не получились, считываем персонажа свойством квеста
        if (placeholder == 0)
        {
            sort[0] = ScriptableObjectManager.Instance.GetData<QuestsData>().GetQuest(init_questID).character;
        }
        #endregion

        // The 590 default spacing replaces the serialized 240 each time the window opens.
        Init(_phrase, 1f);
        Play();
    }

    public override void CloseWindow(bool CascadeClose = false)
    {
        // The arrow exists only if Help ran during the tutorial, so the null check covers ordinary
        // opens.
        if (tutorialbuttonclose != null)
        {
            tutorialbuttonclose.HideArrow();
        }
        base.CloseWindow(CascadeClose);
        ClearObjects();
    }

    private void Play()
    {
        // Play needs Init to have run first. _text, _hcaracterIcon and _dialogCase must each have
        // at least as many entries as there are phrases.
        for(int i = 0; i < _dialogCase.Length; i++)
        {
            _dialogCase[i].gameObject.SetActive(false);
        }
        _okButton.gameObject.SetActive(false);
        _skipDialog = false;
        // Resetting the phrase index, the ignored-finish counter and the end flag lets a reopened
        // window replay from the first bubble.
        _currentPhrase = 0;
        _ignoredFinishes = 0;
        _endDialog = false;
        if(_phrase!=null)
        {
            for(int i = 0; i < _phrase.Count; i++)
            {
                _text[i].text = _phrase[i].Phrase;
            }
            NextPhrase();
        }
    }

    /// <summary>
    /// A null phrases argument keeps the current _phrase list. Each phrase's HaracterId is used
    /// directly as an index into SpriteManager's CharacterSprites.
    /// </summary>
    public void Init(List<PhraseCase> phrases = null, float delay = 1f, int spaceBetweenDialog = 590)
    {
        _isInit = true;

        _delaySec = delay;
        _spaceBetweenDialogCase = spaceBetweenDialog;
        
        if (phrases != null)
        {
            _phrase = phrases;
        }
        for (int i = 0; i < _phrase.Count; i++)
        {
            _text[i].text = _phrase [i].Phrase;
            SetQuestSprite(SpriteManager.instance.CharacterSprites[_phrase [i].HaracterId], _hcaracterIcon[i]);
        }
    }

    private void NextPhrase()
    {
        if (_currentPhrase < _phrase.Count)
        {
            // NextPhrase either shows bubble _currentPhrase and advances the index, or, once all
            // phrases are shown, reveals the OK button a single time.
            Rect bacgroundSize = GetComponent<RectTransform>().rect;
            _dialogCase[_currentPhrase].gameObject.SetActive(true);
            UiTweenAlpha tweenAlpha = _dialogCase[_currentPhrase].gameObject.GetComponent<UiTweenAlpha>();
            tweenAlpha.Init(0, 1, _durationAlpha, true,LoopType.Non);
            tweenAlpha.Play();

            TweenPositionUI tweenPos = _dialogCase[_currentPhrase].gameObject.GetComponent<TweenPositionUI>();
            tweenPos.AddOnFinished(DelayInPhraseRun);

            Vector2 startPos;
            // Start heights with three or more phrases, taking spacing 590 and three phrases:
            // bubble 0 at height − 120, bubble 1 at height − 316.7, and bubble 2 and later at
            // height − 513.3, because the multiplier stops at 2. With two phrases the bubbles sit
            // 120 above and below the middle. A single bubble sits in the middle. Each bubble
            // starts 50 to the right (even index) or left (odd index) and slides to x = 0.
            if (_phrase.Count >= 3)
            {
                startPos = new Vector2(50 * ((_currentPhrase % 2 == 0) ? 1 : -1), bacgroundSize.height - (120f + _spaceBetweenDialogCase * Mathf.Min(2, _currentPhrase) / Mathf.Min(3, _phrase.Count)));
            }
            else if (_phrase.Count >= 2)
            {
                startPos = new Vector2(50 * ((_currentPhrase % 2 == 0) ? 1 : -1), bacgroundSize.height * 0.5f + 120 * ((_currentPhrase % 2 == 0) ? 1 : -1));
            }
            else
            {
                startPos = new Vector2(50 * ((_currentPhrase % 2 == 0) ? 1 : -1), bacgroundSize.height * 0.5f);
            }

            // The portrait's parent keeps its distance from center but switches sides: left for
            // even bubbles, right for odd ones, opposite to the bubble's starting offset.
            Vector2 charIconPos = new Vector2(Mathf.Abs(_hcaracterIcon[_currentPhrase].transform.parent.GetComponent<RectTransform>().anchoredPosition.x) * ((_currentPhrase % 2 == 0) ? -1 : 1), 0);

            _dialogCase[_currentPhrase].anchoredPosition = startPos;
            _hcaracterIcon[_currentPhrase].transform.parent.GetComponent<RectTransform>().anchoredPosition = charIconPos;

            tweenPos.from = startPos;
            tweenPos.to = new Vector2(0, startPos.y);
            tweenPos.duration = _durationMove;
            tweenPos.PlayForward();
            if (_skipDialog)
            {
                // When _skipDialog is set, Sample(1, true) jumps the tween straight to its end.
                tweenPos.Sample(1f, true);
            }

            // This runs only when the fourth bubble appears. The first bubble fades out, and
            // bubbles 0 to 2 all move to y = spacing / min(3, count), about 196.7 with the
            // defaults.
            if (_currentPhrase == 3)
            {
                UiTweenAlpha tweenAlpha1 = _dialogCase[0].gameObject.GetComponent<UiTweenAlpha>();
                tweenAlpha1.Init(1, 0, _durationAlpha, true, LoopType.Non);
                tweenAlpha1.Play();
                // The earlier cases replay their position tweens; their finish callbacks must not advance the dialog.
                _ignoredFinishes = _currentPhrase;
                for (int i = 0; i < _currentPhrase; i++)
                {
                    TweenPositionUI tweenPos1 = _dialogCase[i].gameObject.GetComponent<TweenPositionUI>();
                    tweenPos1.from = _dialogCase[i].anchoredPosition;
                    tweenPos1.to = new Vector2(_dialogCase[i].anchoredPosition.x, _spaceBetweenDialogCase / Mathf.Min(3, _phrase.Count));
                    tweenPos1.PlayForward();
                    if (_skipDialog)
                    {
                        tweenPos1.Sample(1f, true);
                        
                    }
                }
            }

            _currentPhrase++;
        }
        else
        {
            if (!_endDialog)
            {
                _endDialog = true;
                _okButton.gameObject.SetActive(true);
                // The OK button starts at y = −100 and slides to y = 38. _endDialog keeps extra
                // finish callbacks from restarting this.
                _okButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -100);

                Vector2 startPos = _okButton.GetComponent<RectTransform>().anchoredPosition;
                startPos.y = -100;
                TweenPositionUI tweenPos = _okButton.gameObject.GetComponent<TweenPositionUI>();
                tweenPos.from = startPos;
                tweenPos.to = new Vector2(startPos.x, 38);
                tweenPos.duration = _durationMove;
                tweenPos.PlayForward();
                if (_skipDialog)
                {
                    tweenPos.Sample(1f, true);
                }
            }
        }
    }

    public void NextButton()
    {
        // Clicks before the last phrase does nothing. Afterwards the tutorial is notified, when
        // present, before the quest "read" check and the close.
        if (_endDialog)
        {
            if (UserController.instance.isTutorial && TutorialController.instance != null)
            {
                TutorialController.instance.TutorialUnitClick(true);
            }
            QuestManager.instance.CheckAction("read", "0", "0", 0.5f);
            CloseWindow();
        }
    }

    private void DelayInPhraseRun()
    {
        // Any finish callback first uses up an ignored count. After the fourth bubble sets three,
        // the first three finishes are dropped and the fourth schedules the next phrase.
        if (_ignoredFinishes > 0)
        {
            _ignoredFinishes--;
            return;
        }
        _coroutine = StartCoroutine(DelayInPhrase());
    }

    private IEnumerator DelayInPhrase()
    {
        // Real-time waiting keeps the pause between phrases even when Time.timeScale is changed.
        yield return new WaitForSecondsRealtime(_delaySec);
        NextPhrase();
    }

    public void SkipDialog()
    {
        // Outside the tutorial this closes at once, with no "read" action reported.
        if (!UserController.instance.isTutorial)
        {
            CloseWindow();
        }
    }

    /// <summary>
    /// Maps character ids 1 to 7 to portrait resource paths. Any other id gets the same path as id
    /// 3.
    /// </summary>
    public static string GetCharacterName(int _character)
    {
        string _characterTemp;
        switch (_character)
        {
            case 1:
                _characterTemp = "BigSprites/Deep/Quest/octopus_jonhy";
                break;
            case 2:
                _characterTemp = "BigSprites/Deep/Quest/octopus";
                break;
            case 3:
                _characterTemp = "BigSprites/Deep/Quest/girl";
                break;
            case 4:
                _characterTemp = "BigSprites/Deep/Quest/snail";
                break;
            case 5:
                _characterTemp = "BigSprites/Deep/Quest/crab";
                break;
            case 6:
                _characterTemp = "BigSprites/Deep/Quest/squid";
                break;
            case 7:
                _characterTemp = "BigSprites/Deep/Quest/turtle";
                break;
            default:
                _characterTemp = "BigSprites/Deep/Quest/girl";
                break;
        }
        return _characterTemp;
    }

    private void SetQuestSprite(Sprite sprite, Image faceImage)
    {
        RectTransform rt = faceImage.GetComponent<RectTransform>();

        if (sprite != null)
        {
            faceImage.sprite = sprite;
            // The image takes the sprite's pixel size. The pivot is the sprite pivot over that
            // size, so a 200×300 sprite with pivot (100, 0) gets the pivot (0.5, 0).
            rt.sizeDelta = new Vector2(faceImage.sprite.rect.width, faceImage.sprite.rect.height);
            rt.pivot = new Vector2(faceImage.sprite.pivot.x / faceImage.sprite.rect.width, faceImage.sprite.pivot.y / faceImage.sprite.rect.height);
        }
        else
        {
            Debug.LogError("faceImage sprite NULL");
        }

        // The position is set even when the sprite is null.
        rt.anchoredPosition = new Vector2(80, 0);
    }
}
