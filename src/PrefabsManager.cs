/*
 * Holds prefab references assigned in the inspector and a name-keyed cache of unit prefabs. Awake
 * fills the cache from unitPrefabs, and AddUnit adds further entries. TryLoadUnit starts an asset
 * bundle load for a unit that is not cached and calls back when that load finishes. Callers reach
 * the single instance through the lazily cached instance property.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

public class PrefabsManager : MonoBehaviour
{

    private static PrefabsManager _instance;
    public GameObject[] unitPrefabs;

    [SerializeField]
    List<GameObject> UIDropPrefabs;

    [Header("UI prefabs")] public GameObject FingerTipPrefab;
    public GameObject FingerTipPrefabUI;
    public GameObject buyedItem;
    public GameObject UIArrow;
    public GameObject UIArrowNew;
    public GameObject UIGlow;
    public GameObject UIReplicaBackground;
    public GameObject TipWindow;
    public GameObject TipLootWindow;
    public GameObject TipQuestPresenter;

    [Header("Frefabs for units")]
    public GameObject UnitHelpArrow;
    public GameObject cell;
    public GameObject bonusItem;
    public GameObject bonusItemResource;
    public GameObject feedSample;
    public GameObject foodPlantSample;
    public GameObject materialSample;
    public GameObject materialSampleQueue;
    public GameObject fieldTileSample;
    public GameObject workCloud;
    public GameObject questSample;
    public GameObject progressBarSample;
    public GameObject notificationSample;
    public GameObject constructConfirm;

    /// <summary>
    /// The key is the prefab name for inspector units, or the sid passed to AddUnit. The first
    /// entry for a key wins.
    /// </summary>
    Dictionary<string, GameObject> units = new Dictionary<string, GameObject>();
    JsonData data;

    void Awake()
    {
        // Stores the screen height at startup for InputScreenUI.
        InputScreenUI.screenheight = Screen.height;

        // Null slots are skipped, and a repeated name keeps the first prefab.
        foreach (var unit in unitPrefabs)
        {
            if (unit != null && !units.ContainsKey(unit.name))
            {
                units.Add(unit.name, unit);
            }
        }
    }

    public static PrefabsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PrefabsManager>();
            }
            return _instance;
        }
    }

    //UNITS

    public GameObject GetUnit(string sid)
    {
        // The log call sits after the if statement, so it runs only when sid is missing, just
        // before null is returned.
        if (units.ContainsKey(sid))
            return units[sid]; PaiLogger.AddLog("Can't find unit " + sid);
        return null;
    }

    public GameObject InstantiateUnitMarkArrow()
    {
        return Instantiate(this.UnitHelpArrow);
    }

    public delegate void GetUnitDelegate();

    /// <summary>
    /// Calls back at once when the unit is cached. Otherwise the callback runs after the loader
    /// coroutine finishes, whether or not the unit was found. A null callback is allowed.
    /// </summary>
    public void TryLoadUnit(string unitSid, GetUnitDelegate getUnitCallback)
    {
        if (units.ContainsKey(unitSid))
        {
            if (getUnitCallback != null) getUnitCallback();
        }
        else
        {
            StartCoroutine(LoadUnit(unitSid, getUnitCallback));
        }
    }


    public void AddUnit(string unitSid, GameObject go)
    {
        if (!units.ContainsKey(unitSid))
        {
            units.Add(unitSid, go);
        }
    }

    public bool ContainsUnit(string unitSid)
    {
        return units.ContainsKey(unitSid);
    }

    IEnumerator LoadUnit(string unitSid, GetUnitDelegate getUnitCallback)
    {
        yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(unitSid));
        if (getUnitCallback != null) getUnitCallback();
    }


    /// <summary>
    /// Returns the first drop prefab whose IUIDropItem component is an ItemType, or null when none
    /// matches. Prefabs without the component never match.
    /// </summary>
    public GameObject GetUIDropPrefab<ItemType>() where ItemType : IUIDropItem
    {
        return UIDropPrefabs.FirstOrDefault(itemObject => itemObject.GetComponent<IUIDropItem>() is ItemType);
    }
}
