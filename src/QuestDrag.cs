/*
 * Times a press on the quest area and measures horizontal pointer travel, ignoring all input while
 * the quest presenter reports fewer than two quest items.
 */
using UnityEngine;
using System.Collections;

public class QuestDrag : MonoBehaviour
{
    private float time;
    private Vector3 tempPos;
    public void OnPress(bool pressed)
    {
        // This check runs on both press and release, so a release is also ignored once the quest
        // count drops below two.
        if (TopPanelUI.instance.questPresenter.IsQuestScrollItemsLessTwo())
            return;

        if (pressed)//начало
        {
            time = 0;
            tempPos = Input.mousePosition;
            StartCoroutine("sampletime");
        }
        else//конец
        {
            StopCoroutine("sampletime");
            if (time == 0)//если кнопка просто нажата а не тянется
                return;

            float delta = Input.mousePosition.x - tempPos.x;
            // A swipe needs a release within 0.5 s and horizontal travel of more than 5% of screen
            // width; for example, 96 pixels on a 1920-pixel-wide screen.
            if (time < 0.5f && Mathf.Abs(delta) > Screen.width * 0.05f)
            {
            }
        }
    }

    IEnumerator sampletime()
    {
        while (true)
        {
            time += Time.deltaTime;
            yield return null;
        }
    }
}
