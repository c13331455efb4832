using System;
using UnityEngine;

/// <summary>
/// A quest tip: a finger over a world object, offset from it, tapping until the object (a unit) is
/// clicked or UnHandle takes the tip away.
/// </summary>
public class FingerClickTipController : TipController
{
    private GameObject target;
    private GameObject fingerPrefab;
    private Vector3 offset;
    private GameObject finger;
    private Unit unit;

    public void Initialize(GameObject target, GameObject fingerPrefab, Vector3 offset)
    {
        this.target = target;
        this.fingerPrefab = fingerPrefab;
        this.offset = offset;
    }

    /// <summary>
    /// The finger is a child of the target, so it follows it; offset is its local position.
    /// </summary>
    public override void Handle(object param = null, string sid = "")
    {
        if (finger == null)
        {
            finger = Instantiate(fingerPrefab, target.transform);
            finger.transform.localPosition = offset;
        }
        unit = target.GetComponent<Unit>();
        if (unit != null)
        {
            unit.ClickEvent -= OnTargetClick;
            unit.ClickEvent += OnTargetClick;
        }
    }

    public override void UnHandle()
    {
        RemoveFinger();
        Destroy(this);
    }

    private void OnTargetClick(object sender, EventArgs e)
    {
        RemoveFinger();
    }

    private void RemoveFinger()
    {
        if (unit != null)
            unit.ClickEvent -= OnTargetClick;
        if (finger != null)
            Destroy(finger);
        finger = null;
    }
}
