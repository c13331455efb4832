/*
 * Keeps a registry of the scene's Unit components, grouped first by each unit's sid parsed to an
 * int and then by the id of its Replace component, and answers lookups over that registry. The
 * AddUnit and RemoveUnit overloads take either a GameObject or a Unit. They check for null and for
 * a Replace component, then pass the unit to PushUnit or PopUnit, which are the only methods here
 * that change sidsAndUnits; failures are logged rather than thrown. The Find and GetCount methods
 * only read the dictionary. The class also relays two signals: InvokedAllUnitsLoad raises
 * InvokedOnAllUnitsLoad after 0.1 s, and BuildingStartProduct raises the static
 * AllBuildingsStartProduct once its call count equals the count built up by AddBuilding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Менеджер, отвечает за хранение юнитов на карте - про юнитов 
public class UnitsManager : MonoBehaviour
{
    private static UnitsManager _instance;
    private int uId;
    private int buildingCount;

    /// <summary>
    /// The outer key is the unit's sid parsed as int and the inner key is its Replace id. For
    /// example, two units with sid "5" and Replace ids 3 and 7 sit at [5][3] and [5][7].
    /// </summary>
    public Dictionary<int, Dictionary<int, Unit>> sidsAndUnits = new Dictionary<int, Dictionary<int, Unit>>();

    /// <summary>
    /// This is the Instance of UnitsManager property.
    /// </summary>
    /// <value> Instance.</value>
    public static UnitsManager instance
    {
        get
        {
            // Found by a scene search on first access and cached. If no UnitsManager exists, null
            // is returned and the search runs again on the next access.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UnitsManager>();
            }

            return _instance;
        }
    }

    #region UnitLoadEvents

    public event invokedAfterLoad InvokedOnAllUnitsLoad;


    public delegate void invokedAfterLoad();

    #endregion

    public int id
    {
        get { return uId; }

        set
        {
            // The setter only raises the value: assigning 5 after 8 leaves 8, so the property
            // holds the largest value ever assigned.
            if (value > uId)
            {
                uId = value;
            }
        }
    }

    #region AddUnit

    public void AddUnit(GameObject addedUnit)
    {
        if (addedUnit != null)
        {
            // A GameObject without a Unit component yields null here and ends in the "No Unit
            // component" log of the Unit overload.
            AddUnit(GetUnitComponent(addedUnit));
        }
        else
        {
            ThrowObjectNull();
        }
    }

    public void AddUnit(Unit unit)
    {
        if (unit != null)
        {
            // The Replace id is the inner dictionary key, so a unit without Replace cannot be
            // stored.
            Replace unitReplace = unit.GetComponent<Replace>();

            if (unitReplace != null)
            {
                PushUnit(unit, unitReplace);
            }
            else
            {
                ThrowReplaceNull();
            }
        }
        else
        {
            ThrowUnitNull();
        }
    }

    #endregion

    #region RemoveUnit

    public void RemoveUnit(GameObject addedUnit)
    {
        if (addedUnit != null)
        {
            RemoveUnit(GetUnitComponent(addedUnit));
        }
        else
        {
            ThrowObjectNull();
        }
    }

    public void RemoveUnit(Unit unit)
    {
        if (unit != null)
        {
            Replace unitReplace = unit.GetComponent<Replace>();

            if (unitReplace != null)
            {
                PopUnit(unit, unitReplace);
            }
            else
            {
                ThrowReplaceNull();
            }
        }
        else
        {
            ThrowUnitNull();
        }
    }

    #endregion

    /// <summary>
    /// Returns the first unit of the sid in dictionary enumeration order or, with randomUnit, a
    /// random one. With onlyUnlocked, only units whose Replace exists and is not isBlocked are
    /// candidates.
    /// </summary>
    public Unit FindBySid(int sid, bool randomUnit = false, bool onlyUnlocked = false)
    {
        if (sidsAndUnits.ContainsKey(sid))
        {
            if (sidsAndUnits.Count > 0)
            {
                int count = 0;
                var unitsDict = new Dictionary<int, Unit>();

                if (onlyUnlocked)
                {
                    foreach (var idUnitPair in sidsAndUnits[sid])
                    {
                        var replace = idUnitPair.Value.GetComponent<Replace>();
                        if (replace != null)
                        {
                            if (!replace.isBlocked)
                            {
                                unitsDict.Add(idUnitPair.Key, idUnitPair.Value);
                            }
                        }
                    }

                    // With onlyUnlocked and no unblocked unit, the result is null; blocked units
                    // are not used as a fallback.
                    if (unitsDict.Count <= 0)
                    {
                        return null;
                    }
                }

                // An empty candidate set here means onlyUnlocked was false, so the sid's own inner
                // dictionary is used directly.
                if (unitsDict.Count == 0)
                {
                    // A sid key stays after PopUnit removes its last unit, so its bucket can be
                    // empty.
                    if (sidsAndUnits[sid].Count > 0)
                    {
                        unitsDict = sidsAndUnits[sid];
                    }
                    else
                    {
                        return null;
                    }
                }

                if (randomUnit)
                {
                    // The upper bound of the int Range is exclusive. With 3 units this yields 0, 1
                    // or 2.
                    count = UnityEngine.Random.Range(0, unitsDict.Count);
                }

                // Dictionary has no positional index, so the enumerator is advanced count more
                // times after the first MoveNext. For example, count 2 lands on the third entry.
                var enumerator = unitsDict.GetEnumerator();
                enumerator.MoveNext();
                for (int i = 0; i < count; i++)
                {
                    enumerator.MoveNext();
                }

                return enumerator.Current.Value;
            }
            return null;
        }

        return null;
    }

    /// <summary>
    /// Direct two-level lookup; returns null if either the sid or the id is absent.
    /// </summary>
    public Unit FindById(int sid, int id)
    {
        if (sidsAndUnits.ContainsKey(sid))
        {
            if (sidsAndUnits[sid].ContainsKey(id))
            {
                return sidsAndUnits[sid][id];
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// Scans every sid bucket for the Replace id. If the same id occurs under several sids, the
    /// bucket enumerated first wins.
    /// </summary>
    public Unit FindById(int replaceID)
    {
        var foundUnits =
        sidsAndUnits.FirstOrDefault(sidPair => sidPair.Value.Any(replaceIDPair => replaceIDPair.Key == replaceID))
        .Value;

        // When no bucket holds the id, FirstOrDefault returns a default KeyValuePair, whose Value
        // is null.
        if (foundUnits == null)
        {
            return null;
        }

        var findUnit =
        foundUnits
        .FirstOrDefault(replaceIDPair => replaceIDPair.Key == replaceID)
        .Value;

        return findUnit;
    }

    /// <summary>
    /// Поиск юнитов по sid
    /// </summary>
    /// <param name="sid"> индификатор поиска</param>
    public List<Unit> FindAllBySid(int sid)
    {
        var sidList = new List<int>
        {
            sid
        };

        return FindAllBySid(sidList);
    }

    /// <summary>
    /// Поиск юнитов по sid из списка
    /// </summary>
    /// <param name="sid"> индификатор поиска</param>
    public List<Unit> FindAllBySid(List<int> sid, bool onlyopen = false)
    {
        // Buckets are concatenated in the order of the given list: unknown sids are skipped, and a
        // sid listed twice adds its units twice. With onlyopen, units whose replace.isBlocked is
        // true are left out.
        List<Unit> units = new List<Unit>();

        if (onlyopen)
        {
            foreach (var s in sid)
            {
                if (sidsAndUnits.ContainsKey(s))
                    units.AddRange(sidsAndUnits[s].Values.Where(u => !u.replace.isBlocked));
            }
        }
        else
        {
            foreach (var s in sid)
            {
                if (sidsAndUnits.ContainsKey(s))
                    units.AddRange(sidsAndUnits[s].Values.Select(u => u));
            }
        }

        return units;
    }

    public int GetCount(int sid)
    {
        if (sidsAndUnits.ContainsKey(sid))
        {
            return sidsAndUnits[sid].Count;
        }
        else
        {
            return 0;
        }
    }

    public List<Unit> GetUnitsByType(Type type)
    {
        // Flattens all buckets; the filter then keeps units whose runtime type equals type
        // exactly, so subclasses of type are not returned.
        List<Unit> units = sidsAndUnits.SelectMany(keyValue => keyValue.Value, (keyValue, unit) => unit.Value).ToList();
        return units.Where(unit => unit.GetType() == type).ToList();
    }

    #region Support Methods

    private void PushUnit(Unit unit, Replace unitReplace)
    {
        // int.Parse throws a FormatException for a non-numeric sid before anything is stored.
        int sid = int.Parse(unit.sid);
        int id = unitReplace.id;

        //если в контейнере идет добавление юнита тоько с существующим sid {1,2} {1,3} {1,4}
        if (sidsAndUnits.ContainsKey(sid))
        {
            var units = sidsAndUnits[sid];
            // A second unit with an id already present under this sid is ignored, and the first
            // unit stays registered.
            if (!units.ContainsKey(id))
            {
                units.Add(id, unit);    
            }
        }
        else // если в контейнере идет добавление юнита c новым sid {1,2} {2,3}
        {
            sidsAndUnits.Add(sid, new Dictionary<int, Unit>(1) { { id, unit } });
        }
    }

    /// <summary>
    /// Removes only the inner entry. The sid key remains even when its bucket becomes empty, and
    /// FindBySid and GetCount treat such a bucket as empty.
    /// </summary>
    private void PopUnit(Unit unit, Replace unitReplace)
    {
        int sid = int.Parse(unit.sid);
        int id = unitReplace.id;

        if (sidsAndUnits.ContainsKey(sid))
        {
            if (sidsAndUnits[sid].ContainsKey(id))
            {
                sidsAndUnits[sid].Remove(id);
            }
            else
            {
                ThrowNotContainsId();
            }
        }
        else
        {
            ThrowNotContainsSid();
        }
    }

    #endregion

    #region Invoked On All Units Load Methods

    public void InvokedAllUnitsLoad()
    {
        // Invoke calls AllUnitsLoad by name, so renaming that method makes this call find nothing.
        Invoke("AllUnitsLoad", 0.1f);
    }
    private void AllUnitsLoad()
    {
        if (InvokedOnAllUnitsLoad != null)
        {
            InvokedOnAllUnitsLoad();
        }
    }

    #endregion

    #region Throw Methods

    private Unit GetUnitComponent(GameObject unit)
    {
        Unit curUnit = unit.GetComponent<Unit>();
        return curUnit;
    }

    private void ThrowObjectNull()
    {
        Debug.LogError("Added unit is empty");
    }

    private void ThrowUnitNull()
    {
        Debug.LogError("No Unit component");
    }

    private void ThrowReplaceNull()
    {
        Debug.LogError("No Replace component");
    }

    private void ThrowNotContainsSid()
    {
        CustomLogger.DebugLogger.Log(this, "No unit with such SID",
                                     CustomLogger.LogPriority.High);
    }

    private void ThrowNotContainsId()
    {
    }

    #endregion

    public static event Action AllBuildingsStartProduct;
    static void OnAllBuildingsStartProduct()
    {
        // The handler list is copied to a local, so an unsubscribe between the null check and the
        // call cannot leave it null.
        var action = AllBuildingsStartProduct;
        if (action != null)
        {
            action();
        }

    }
    public void AddBuilding()
    {
        buildingCount++;
    }
    private int curBuildingStartProduct=0;
    /// <summary>
    /// передает сигнал на запуск всех зданий
    /// </summary>
    public void BuildingStartProduct()
    {
        // The event fires only when the call count becomes exactly equal to buildingCount. For
        // example, after three AddBuilding calls, the third call here fires it. Neither counter is
        // reset here, so later calls pass the count without firing again.
        curBuildingStartProduct++;
        if (curBuildingStartProduct == buildingCount) { 
            OnAllBuildingsStartProduct();
            Debug.LogError("AllBuildingsStartProduct");
        }

    }

}
