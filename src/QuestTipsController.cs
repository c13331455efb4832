using System;
using UnityEngine;

/// <summary>
/// Sits on a quest's tip window. A tap on the tip shows the quest's unit again: the camera goes
/// over it and the unit is punched. UnHandle takes the tip window away.
/// </summary>
public class QuestTipsController : TipController
{
    private Unit unit;
    private string questId;
    private QuestTipWindow tip;

    /// <summary>
    /// param is the quest's unit, sid the quest id.
    /// </summary>
    public override void Handle(object param = null, string sid = "")
    {
        unit = param as Unit;
        questId = sid;
        tip = GetComponent<QuestTipWindow>();
        if (tip != null)
        {
            tip.ClickEvent -= OnTipClick;
            tip.ClickEvent += OnTipClick;
        }
    }

    public override void UnHandle()
    {
        if (tip != null)
            tip.ClickEvent -= OnTipClick;
        Destroy(gameObject);
    }

    private void OnTipClick(object sender, EventArgs e)
    {
        // The unit may be gone (sold or moved away) while the quest is still open.
        if (unit == null)
            return;
        PaiLogger.AddLog("Quest tip " + questId + " shows unit " + unit.sid);
        unit.OnHelp();
        unit.OnHidhLight();
    }
}
