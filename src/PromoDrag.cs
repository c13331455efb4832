/*
 * Times a press on this object and measures the pointer's horizontal travel between press and
 * release, using the mouse position.
 */
using UnityEngine;
using System.Collections;

public class PromoDrag : MonoBehaviour
{
    private float time;
    private Vector3 tempPos;
    public void OnPress(bool pressed)
    {
        if (pressed)//начало
        {
            time = 0;
            tempPos = Input.mousePosition;
            // The coroutine is started by name so the same name can stop it on release. It adds
            // each frame's deltaTime to time.
            StartCoroutine("sampletime");
        }
        else//конец
        {
            StopCoroutine("sampletime");
            // A release within 0.1 s counts as a tap and is ignored.
            if (time < 0.1f)//если кнопка просто нажата а не тянется
                return;

            float delta = Input.mousePosition.x - tempPos.x;
            // A swipe needs a release within 0.5 s and more than 0.25 pixels of horizontal travel.
            // The sign of delta gives the direction.
            if (time < 0.5f && Mathf.Abs(delta) > 0.25)
            {
                if (delta < 0)
                {
                    
                }
                else if (delta > 0)
                {
                       
                }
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
