/*
 * On an NGUI click, plays a click sound, activates every object in one list and then deactivates
 * every object in the other. An object listed in both therefore ends up inactive.
 */
using UnityEngine;

public class PanelsSwitcher : MonoBehaviour
{
    public GameObject[] activate;
    public GameObject[] deactivate;

    void OnClick()
    {
        SoundManager.Instance.PlaySingle("Click");
        foreach (GameObject act in activate)
        {
            NGUITools.SetActive(act, true);
        }
        foreach (GameObject act in deactivate)
        {
            NGUITools.SetActive(act, false);
        }
    }
}
