/*
 * Swings the object back and forth along local x by coef each frame, so its speed depends on the
 * frame rate.
 */
using UnityEngine;

public class IslandsMove : MonoBehaviour
{
    Transform thisTransform;
    bool moveDirection = false; //false = left true = right
    /// <summary>
    /// Counts travel. It starts at 5 and moves left first, turning above 10 and again below 0, so
    /// the object sweeps 5 units either side of its start. With coef 0.001, one 10-unit sweep takes
    /// 10000 frames.
    /// </summary>
    float moveRange = 5;
    public float coef = 0.001f;

    // Use this for initialization
    void Start()
    {
        thisTransform = this.transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (moveDirection)
        {
            thisTransform.localPosition = new Vector3(thisTransform.localPosition.x + coef, thisTransform.localPosition.y, thisTransform.localPosition.z);
            moveRange -= coef;
            if (moveRange < 0)
            {
                moveDirection = !moveDirection;
            }
        }
        else
        {
            thisTransform.localPosition = new Vector3(thisTransform.localPosition.x - (coef), thisTransform.localPosition.y, thisTransform.localPosition.z);
            moveRange += coef;
            if (moveRange > 10)
            {
                moveDirection = !moveDirection;
            }
        }
    }
}
