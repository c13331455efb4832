/*
 * Centres the camera on this object, marks it with an arrow and unhighlights the parent
 * highlighter; the position passed to MarkWithArrow is not used.
 */
using UnityEngine;

public class IslandZoneTrigger : MonoBehaviour
{

    public string sid;


    public void MoveToZone()
    {
        Vector3 position = transform.position;

        MonoSingleton<CameraScale>.Instance.cameraControl.CenterToGameObject(gameObject);

        MarkWithArrow(position);
    }

    private void MarkWithArrow(Vector3 localPosition)
    {
        

        UnitMarkArrow.MarkWithArrow(gameObject);
        GetComponentInParent<CSHighlighterController>().UnhighlightSprite();
    }
}
