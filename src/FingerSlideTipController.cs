using UnityEngine;

/// <summary>
/// A tip that shows the tutorial hand sliding from one point of the UI to another, over and over,
/// until UnHandle takes it away.
/// </summary>
public class FingerSlideTipController : TipController
{
    [SerializeField] private GameObject fingerPrefab;
    [SerializeField] private RectTransform from;
    [SerializeField] private RectTransform to;

    private Finger finger;

    public override void Handle(object param = null, string sid = "")
    {
        if (finger == null)
        {
            finger = Finger.PutHand(fingerPrefab);
        }
        finger.MoveHand(from, to);
    }

    public override void UnHandle()
    {
        if (finger != null)
        {
            Destroy(finger.gameObject);
            finger = null;
        }
    }
}
