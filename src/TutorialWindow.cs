using UnityEngine;

/// <summary>
/// The tutorial's layer over the world: the units' speech bubbles (TalkDialogManager) are added
/// under it, and tips size themselves to it while it is shown. It stays shown while the player is
/// in the tutorial and hides itself when the tutorial ends.
/// </summary>
public class TutorialWindow : Window
{
    void Update()
    {
        if (!UserController.instance.isTutorial)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }
}
