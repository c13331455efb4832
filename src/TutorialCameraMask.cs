/*
 * Manages the black mask shown when a scene starts; it is removed in Start unless the user is in
 * the tutorial, and StartFadeOut fades it out by enabling its TweenScale. Instance finds the
 * component in the scene and caches it. The help methods set a flag, and
 * HelpMaskDisable_Immediately sets it only after a delay.
 */
using UnityEngine;

public class TutorialCameraMask : MonoBehaviour
{
    private static TutorialCameraMask _instance;

    [SerializeField]
    private GameObject StartBlackMask;

    [SerializeField]
    private bool isMaskDisable;

    [SerializeField]
    private Color startcolor;

    [SerializeField]
    private float timemask = 999f;

    public static TutorialCameraMask Instance
    {
        get
        {
            if (_instance == null)
            {
                // If no such component exists, the scene is searched again on each access.
                _instance = Object.FindObjectOfType<TutorialCameraMask>();
            }
            return _instance;
        }
    }

    public void DeleteBlackMask()
    {
        Object.Destroy(StartBlackMask);
    }

    private void Start()
    {
        if (!UserController.instance.isTutorial)
        {
            DeleteBlackMask();
        }
    }

    public void HelpMaskEnable()
    {
        isMaskDisable = false;
    }

    public void HelpMaskDisable()
    {
        isMaskDisable = true;
    }

    public void HelpMaskDisable_Immediately()
    {
        if (!isMaskDisable)
        {
            // The delay is timemask seconds, 999 by default. Invoke finds the method by its name
            // string, so renaming HelpMaskDisable stops this call from working.
            Invoke("HelpMaskDisable", timemask);
        }
    }

    public void StartFadeOut()
    {
        if (StartBlackMask != null)
        {
            // After DeleteBlackMask the mask compares equal to null, so this does nothing.
            StartBlackMask.GetComponent<TweenScale>().enabled = true;
        }
    }
}
