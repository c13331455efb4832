using UnityEngine;

/// <summary>
/// The sign over a building while one of its construction stages is timing. When the stage is done
/// (its time ran out, or it was sped up) the sign shows it is ready to be taken; once the unit has
/// been collected the sign goes away. It is the cloud a tap on the finished unit hands on to: the
/// stage is completed (the unit's level rises) and collected.
/// </summary>
public class ConstructConfirm : Cloud
{
    public GameObject inWork;
    public GameObject complete;

    private Unit unit;
    private bool completed;

    protected override void Start()
    {
        base.Start();
        unit = GetComponentInParent<Unit>();
        SetLook();
    }

    void Update()
    {
        if (unit == null)
            return;
        if (!completed && unit.needCollect)
            CompleteProduct();
        else if (completed && !unit.needCollect)
            Destroy(gameObject);
    }

    public override void MouseUp()
    {
        unit.unitLevel++;
        unit.Collect(true);
    }

    public void CompleteProduct()
    {
        completed = true;
        SetLook();
    }

    private void SetLook()
    {
        if (inWork != null)
            inWork.SetActive(!completed);
        if (complete != null)
            complete.SetActive(completed);
    }
}
