/*
 * Shows a quest arrow tip one second after Initialize and destroys it five seconds later; the
 * hidden sprite and children keep it invisible during the first second.
 */
using UnityEngine;
using System.Collections;

public class QuestArrowController : TipController 
{
    UISprite sprite;
    const float DESTROY_DELAY = 5f;

    public void Initialize()
    {
        sprite = GetComponent<UISprite>();
        sprite.enabled = false;
        NGUITools.SetActiveChildren(gameObject, false);

        Invoke("HandleCloseLastWindow", 1f);
    }

    void HandleCloseLastWindow()
    {
        sprite.enabled = true;
        NGUITools.SetActiveChildren(gameObject, true);
        StartCoroutine(DelayedDestroy(DESTROY_DELAY));
    }

    private void switchOffHandler(bool enabled)
    {
        if(!enabled)
        {
            StopAllCoroutines();
            // Shortened removal of 5 / 10 = 0.5 s, started after stopping any pending longer
            // destroy.
            StartCoroutine(DelayedDestroy(DESTROY_DELAY/10f));
        }
    }

    IEnumerator DelayedDestroy(float delay) 
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Removes the handler from the static event so that the event does not keep calling into a
        // destroyed object.
        WindowManager.OnCloseLastWindow -= HandleCloseLastWindow;
    }
}
