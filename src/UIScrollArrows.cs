/*
 * Enables or disables the previous and next scroll buttons one at a time; the Hide methods only
 * set isEnabled to false and leave the objects active.
 */
using UnityEngine;

public class UIScrollArrows : MonoBehaviour
{
    public UIButton PreviousButton;
    public UIButton NextButton;
	
    public void HideLeft()
    {
        PreviousButton.isEnabled = false;
    }

    public void HideRight()
    {
        NextButton.isEnabled = false;
    }

    public void ShowLeft()
    {
        PreviousButton.isEnabled = true;
    }

    public void ShowRight()
    {
        NextButton.isEnabled = true;
    }
}
