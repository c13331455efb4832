using UnityEngine;

/// <summary>
/// A quest tip's arrow over a unit: Handle puts it up, UnHandle takes it and this tip away.
/// </summary>
public class ArrowController : TipController
{
    private Unit unit;
    private GameObject arrowPrefab;
    private GameObject arrow;

    public void Initialize(Unit unit, GameObject arrowPrefab)
    {
        this.unit = unit;
        this.arrowPrefab = arrowPrefab;
    }

    /// <summary>
    /// The arrow is a child of the unit, so it follows it; the prefab carries its height.
    /// </summary>
    public override void Handle(object param = null, string sid = "")
    {
        if (arrow == null)
        {
            arrow = Instantiate(arrowPrefab, unit.transform);
        }
    }

    public override void UnHandle()
    {
        if (arrow != null)
        {
            Destroy(arrow);
        }
        Destroy(this);
    }
}
