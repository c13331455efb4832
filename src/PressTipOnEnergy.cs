/*
 * Shows the energy tooltip on press and restyles its sprite and label. It then appends the energy
 * manager's remaining time to the label as minutes:seconds, refreshing once a second for three
 * ticks.
 */
using UnityEngine;
using System.Collections;

public class PressTipOnEnergy : MonoBehaviour
{
    [SerializeField]
    GameObject window;

    UILabel toolTipLabel;
    string message;

    string textTemp;
    string leftTime;
    int time;

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            message = "Broke locale";
            // The tooltip is created first so that the child UISprite and UILabel fetched below
            // belong to it.
            ToolTipManager.instance.ShowToolTipMessage(window, this.gameObject, message, Vector2.one, new Vector2(0, 50), true, true);

            UISprite sprite = GetComponentInChildren<UISprite>();
            sprite.width = 250;
            sprite.height = 100;
            sprite.gameObject.GetComponent<Transform>().localPosition = new Vector3(-20, -34, 0);
            sprite.depth = 200;

            toolTipLabel = GetComponentInChildren<UILabel>();
            toolTipLabel.fontSize = 27;
            toolTipLabel.spacingY = -10;
            toolTipLabel.depth = 201;
            
            toolTipLabel.gameObject.GetComponent<Transform>().localPosition = new Vector3(0,-27, 0);
            // The label's text is saved once so that each tick rebuilds it as the base text plus
            // the current time, instead of adding to what the previous tick wrote.
            textTemp = toolTipLabel.text;
            StartCoroutine(onSecondTick());
        }
    }

    IEnumerator onSecondTick()
    {
        // Three one-second ticks: the timer text goes stale after about three seconds. Each new
        // press starts another coroutine.
        for (int i = 0; i < 3; i++)
        {
            time = EnergyManager.instance.leftTime;
            string minutes = (time / 60).ToString();
            // Seconds are padded to two digits. For example, leftTime 125 gives minutes "2" and
            // seconds 5, so the label shows "2:05"; 130 gives "2:10".
            string seconds = (time % 60 > 9) ? ((time % 60).ToString()) : "0" + (time % 60);
            leftTime = minutes + ":" + seconds;
            toolTipLabel.text = textTemp + leftTime;
            yield return new WaitForSeconds(1.0f);
        }
    }
}
