/*
 * Plays an intro sequence on the first launch only. Start checks the FirstStart preference:
 * without it, the Trailer coroutine runs a timed chain of animations; otherwise the object
 * destroys itself. Both the natural end and SkipMovie go through KillTrailer, which records
 * FirstStart, fades all child graphics out and then lets a pending scene load activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SaveManagerNamespace;

public class MovieController : MonoBehaviour
{
    bool soundEnable = true;

    [SerializeField] private Text NewsPaperTitle;

    [SerializeField] private TextMeshProUGUI dialog1;
    [SerializeField] private TextMeshProUGUI dialog2;
    [SerializeField] private TextMeshProUGUI skipLabel;
    [Space]
    [SerializeField]private Animator CapsulaAnim;
    [SerializeField]private Animator ShowDialogAnim;
    [SerializeField] private Animator FallingGarbage;
    [SerializeField] private Animator ShowNewsPaper; 

    void Start()
    {
        skipLabel.text =	Lang.localeDictionary["flash:1429716360253"];

        // A new install also gets both sound preferences set to on.
        if (!PlayerPrefs.HasKey("FirstStart"))
        {
            StartCoroutine(Trailer());
            PrefsManager.SetObj(PrefsTypes.PlaySoundEfx, 1);
            PrefsManager.SetObj(PrefsTypes.PlaySoundMusic, 1);
        }
        else
        {
            soundEnable = (int)PrefsManager.GetObj(PrefsTypes.PlaySoundMusic) == 0;
            GetComponent<AudioSource>().enabled = soundEnable;

            Destroy(this.gameObject);
        }
    }

    private IEnumerator Trailer()
    {
        this.transform.SetAsLastSibling();

        CapsulaAnim.Play("StartPlay");
        // The waits add up to 12.5 seconds: 3 for the capsule, 4 for the dialog, 2 for the crash
        // and 3.5 for the newspaper.
        yield return new WaitForSeconds(3);

        ShowDialogAnim.gameObject.SetActive(true);
		

        dialog1.text =	Lang.localeDictionary["flash:1481039413695"];
		dialog2.text =	Lang.localeDictionary["flash:1481039530413"];


        ShowDialogAnim.Play("Dialog");

        yield return new WaitForSeconds(4);
        ShowDialogAnim.Play("HideDialog");

        CapsulaAnim.speed = 0.6f;
        CapsulaAnim.Play("Crash");
        FallingGarbage.gameObject.SetActive(true);
        FallingGarbage.Play("ShowGarbage");
        yield return new WaitForSeconds(2);

        ShowNewsPaper.gameObject.SetActive(true);
        ShowNewsPaper.Play("ShowNewsPaper");
        yield return new WaitForSeconds(3.5f); 

        KillTrailer();        
    }

    public void SkipMovie()
    {
        KillTrailer();
    }

    public void SoundOff()
    {
        // Toggles mute and stores the same value in both the effects and music preferences, 1 for
        // on and 0 for off.
        soundEnable = !soundEnable;
        GetComponent<AudioSource>().mute = !soundEnable;
        PrefsManager.SetObj(PrefsTypes.PlaySoundEfx, soundEnable ? 1 : 0);
        PrefsManager.SetObj(PrefsTypes.PlaySoundMusic, soundEnable ? 1 : 0);
    }

    private void KillTrailer()
    {
        // Set before the fade starts, so the intro is not shown again even if the fade does not
        // finish.
        PlayerPrefs.SetInt("FirstStart", 1);
        
        StartCoroutine(SkipCourutine());
    }

    private IEnumerator SkipCourutine()
    {
        Color finishColor = new Color(1,1,1,1);
        CanvasRenderer[] canvasrenderers = this.GetComponentsInChildren<CanvasRenderer>();

        // Alpha falls by the frame time each frame, so the fade lasts about one second; it covers
        // the renderers found when it starts.
        while(finishColor[3] > 0)
        {
            finishColor[3] -= Time.deltaTime;
            foreach(var c in canvasrenderers)
            {
                c.SetColor(finishColor);
            }
            yield return null;
        }

        ApplicationLoader al = GameObject.FindObjectOfType<ApplicationLoader>();
        if(al != null && al.AsyncOp != null)
        {
            // The next scene activates only after the fade, and only if an ApplicationLoader with
            // a pending operation exists.
            al.AsyncOp.allowSceneActivation = true;
        }
        Destroy(this.gameObject);
    }
}
