using UnityEngine;

/// <summary>
/// A quest tip that brings the camera over the quest's unit once the windows opened with the quest
/// are closed (at once when none is queued). UnHandle drops a centring still waiting.
/// </summary>
public class CameraTipController : TipController
{
    private Unit unit;

    public void Initialize(Unit unit)
    {
        this.unit = unit;
    }

    public override void Handle(object param = null, string sid = "")
    {
        if (WindowManager.instance.IsQueueEmpty())
        {
            CenterOnUnit();
        }
        else
        {
            WindowManager.OnCloseLastWindow += CenterOnUnit;
        }
    }

    public override void UnHandle()
    {
        WindowManager.OnCloseLastWindow -= CenterOnUnit;
        Destroy(this);
    }

    /// <summary>
    /// Runs once: the player may move the camera away afterwards.
    /// </summary>
    private void CenterOnUnit()
    {
        WindowManager.OnCloseLastWindow -= CenterOnUnit;
        if (unit == null || Camera.main == null)
            return;
        CameraControl control = Camera.main.GetComponent<CameraControl>();
        if (control != null)
            control.CenterToGameObject(unit.gameObject);
        else
            unit.OnHelp();
    }

    private void OnDestroy()
    {
        WindowManager.OnCloseLastWindow -= CenterOnUnit;
    }
}
