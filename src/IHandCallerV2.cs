/*
 * Extends IHandCaller with a price lookup by material sid, plus the unit's sid, state and
 * GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IHandCallerV2: IHandCaller
{
    Dictionary<int, int> GetPrice(int sidmaterial, out int outsid);
    int GetSid();
    Unit.UnitState GetUnitState();
    GameObject GetGameObject();
}
