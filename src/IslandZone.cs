/*
 * Moves the main camera over two seconds to this object's x, 4 units below its y, at z -10, and
 * places the object named "Arrow" at it.
 */
using UnityEngine;

public class IslandZone : MonoBehaviour
{
    public string sid;

    public void MoveToZone()
    {
        Vector3 position = transform.position;
        
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", position.x, "y", position.y - 4f, "z", -10f, "time", 2f));

        MarkWithArrow(position);
    }

    public void MarkWithArrow(Vector3 localPosition)
    {
        GameObject arrowObject = GameObject.Find("Arrow");
        arrowObject.GetComponent<MarkArrow>().InitializationArrow(localPosition);
    }
}
