/*
 * Keeps a lazily created, single registry of units by id and tracks loading progress. Callers
 * register how many units to expect. Each AddUnit then either raises the all-loaded event and
 * notifies UnitsManager, or reports the loaded fraction.
 */
using UnityEngine;
using System.Collections.Generic ;

public class UnitPool
{
    private static UnitPool instance;

    static public UnitPool Instance{ 
        get{ 
            if(instance == null){
                instance = new UnitPool();
            }
            return instance;
        }
    }
    private int allUnitsCount;
    private int loadedUnitsCount;
    public UnitPool () {
        Units = new Dictionary<int,Unit> ();
        allUnitsCount = 0;
    }


    public Dictionary<int, Unit> Units{ get; private set;}

    public delegate void unitPoolDelegate ();
    public delegate void unitPoolLoadDelegate (float loadPercent);

    static public event unitPoolDelegate OnAllUnitsLoad;
    static public event unitPoolLoadDelegate OnUnitsCheck;

    public void RegistrateLoadUnits (int unitsCount) {
        allUnitsCount += unitsCount;
    }
    
    public Unit GetUnit (int id) {
        if (Units.ContainsKey(id))
        {
            return Units [id];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// This does not call CheckLoad, so completion is only evaluated on the next AddUnit.
    /// </summary>
    public void DecrementUnitLoadCount () {
        allUnitsCount--;
    }

    /// <summary>
    /// A duplicate id is not stored; instead the expected total drops by one, so loading can still
    /// complete.
    /// </summary>
    public void AddUnit (int id, Unit unit) {
        if (!Units.ContainsKey(id))
        {
            Units.Add (id, unit);
            loadedUnitsCount++;
        }
        else {
            allUnitsCount--;
        }
        CheckLoad ();
    }

    /// <summary>
    /// For example, 4 expected and 1 loaded reports 0.25. The fraction branch runs only when
    /// allUnitsCount exceeds loadedUnitsCount, so the divisor is positive. With nothing registered,
    /// the first AddUnit completes loading.
    /// </summary>
    private void CheckLoad () {
        if (loadedUnitsCount >= allUnitsCount)
        {
            PaiLogger.AddLog("OnAllUnitsLoad");
            if(OnAllUnitsLoad != null){
                OnAllUnitsLoad ();
            }
            UnitsManager.instance.InvokedAllUnitsLoad ();
        }
        else
        {
            if (OnUnitsCheck != null){
                OnUnitsCheck ((float)loadedUnitsCount / allUnitsCount);
            }
        }
    }
    
    public void Remove (int id) {
        if (Units.ContainsKey(id))
            Units.Remove(id);
    }

    public Unit GetUnitByReplaceID (int rep_id) {
        if (Units.ContainsKey (rep_id))
        {
            return Units [rep_id];
        }
        return null;
    }
}
