/*
 * Turns a bush into a tutorial unit. While it exists, the ProdwindowShift on the same object is
 * switched off, and it is switched back on when the bush is destroyed. A press puts Resource into
 * one-touch mode and passes down and punch to Replace, and a release passes up to Replace.
 */
using UnityEngine;

public class TutorialBush : MonoBehaviour, ITutorialUnit
{
    private ProdwindowShift disableprodshiftwindow;

    private void Start()
    {
        disableprodshiftwindow = GetComponent<ProdwindowShift>();
        if (disableprodshiftwindow != null)
        {
            disableprodshiftwindow.enabled = false;
        }
    }

    public void MouseDown()
    {
        Resource resource = GetComponent<Resource>();
        if (resource != null)
        {
            resource.SetOneTouchMode();
        }
        // Resource is checked for null but Replace is not, so the object must carry a Replace
        // component.
        GetComponent<Replace>().MouseDown();
        gameObject.GetComponent<Replace>().Punch();
    }

    public void MouseUp()
    {
        GetComponent<Replace>().MouseUp();
    }

    private void OnDestroy()
    {
        if (disableprodshiftwindow != null)
        {
            disableprodshiftwindow.enabled = true;
        }
    }
}
