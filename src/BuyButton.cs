/*
 * Turns the buy button's highlight on or off by activating its particle object and enabling the
 * TweenScale on the same object if one exists, and records the state in IsHighlight.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour {
    public GameObject buyButtonParticles;

    public bool IsHighlight {
        get;
        private set;
    }

    /// <summary>
    /// Подсвечивает кнопку покупки вкл/выкл свечение и движение
    /// </summary>
    /// <param name="light">If set to <c>true</c> light.</param>
    public void HightLight(bool light) {
        if (light) {
            NGUITools.SetActive(buyButtonParticles, true);
            if (GetComponent<TweenScale>() != null) {
                GetComponent<TweenScale>().enabled = true;
            }
        } else {
            NGUITools.SetActive(buyButtonParticles, false);
            if (GetComponent<TweenScale>() != null) {
                GetComponent<TweenScale>().enabled = false;
            }
        }
        // Stored after both effects are switched, so it reports the last value requested even when
        // no TweenScale is present.
        IsHighlight = light;
    }
}
