/*
 * Creates the unit with sid Stock.JONNY beside the GameObject this is attached to, except in
 * friend worlds. If the stock already holds that material, the unit is placed at an empty cell
 * near the owner and moved to (100, 101) 0.2 s later. Otherwise it waits for a stock update that
 * brings the material, shows bubble particles at the target cell and creates the unit there 0.75 s
 * later. That target is the centre of the unit with sid 689 if one is found, else (100, 111).
 */
using UnityEngine;
using System.Collections;

public class JohnyCreator : MonoBehaviour {

    const int JOHNYSID = Stock.JONNY;

    [SerializeField]
    Vector2 JohnyPosition;

    /// <summary>
    /// True on the deferred path, which selects the particles and the delayed creation.
    /// </summary>
    bool NeedStart = false;

    [SerializeField]
    GameObject BubleParticles;

    GameObject go;

    // Use this for initialization
    void Start () {

        if (!WorldManager.instance.IsFriendWorld)
        {
            if (Stock.instance.CheckMaterial(JOHNYSID))
            {
                JohnyPosition = new Vector2(100, 101);
                CreateJohny();
            }
            else
            {
                NeedStart = true;
                Unit tmpUnit = UnitsManager.instance.FindBySid(689, false);
                if (tmpUnit != null)
                {
                    // Centre of that unit's footprint; for example, position (40, 60) with size
                    // (4, 2) gives (42, 61).
                    JohnyPosition = tmpUnit.replace.positionInGrid + tmpUnit.GetSize() / 2;
                }
                else
                {
                    JohnyPosition = new Vector2(100, 111);
                }

                // Removed in CreateJohny once the material exists, or in OnDestroy.
                Stock.OnStockUpdate += CreateJohny;
            }
        }
	}

    private void CreateJohny()
    {
        if (Stock.instance.CheckMaterial(JOHNYSID))
        {
            // CreateUnitEffects is passed as the callback for when the prefab is loaded.
            PrefabsManager.instance.TryLoadUnit(JOHNYSID.ToString(), CreateUnitEffects);
            Stock.OnStockUpdate -= CreateJohny;
        }
    }

    void OnDestroy()
    {
        Stock.OnStockUpdate -= CreateJohny;
    }

    private void CreateUnitEffects()
    {
        if (!NeedStart)
        {
            CreateUnit();
        }
        else
        {
            Replace r = gameObject.GetComponent<Replace>();
            if (r != null && r.unitIsland != null)
            {
                // The particles are parented to the island and placed at the target cell's local
                // position.
                go = Instantiate(BubleParticles, new Vector3(), transform.rotation, r.unitIsland.gameObject.transform);
                go.transform.position = transform.position;
                go.transform.localPosition = Island.ConvertToUnityDimention(JohnyPosition);
            }
            // Invoke by name delays creation by 0.75 s so the particles show first.
            Invoke("CreateUnit", 0.75f);
        }
    }

    private void CreateUnit()
    {
        // Skips creation if this component or object was destroyed during the delay.
        if (this && gameObject)
        {
            GameObject johny = DuplicateController.instance.InstantiateGO("" + JOHNYSID);
            Replace r = johny.GetComponentInChildren<Replace>();
            r.unitIsland = gameObject.GetComponent<Unit>().replace.unitIsland;
            johny.transform.parent = r.unitIsland.transform;
            if (!NeedStart)
            {
                // The empty-cell search starts from the owner's far corner, its position plus its
                // size.
                r.SetToPosition(Wigwam.FindEmptyGrid(gameObject.GetComponent<Unit>().replace.positionInGrid
                    + gameObject.GetComponent<Unit>().GetSize(), gameObject.GetComponent<Unit>().replace.unitIsland), r.unitIsland);
                StartCoroutine(SetLayer(r, 0.20f));
            }
            else
            {
                r.SetToPosition(JohnyPosition, r.unitIsland);
                go = Instantiate(BubleParticles, new Vector3(), transform.rotation, r.unitIsland.gameObject.transform);
                go.transform.position = transform.position;
                go.transform.localPosition = Island.ConvertToUnityDimention(r.positionInGrid);
            }
        }
    }

    /// <summary>
    /// Moves the unit to JohnyPosition after the delay, overriding the empty cell chosen at
    /// creation.
    /// </summary>
    private IEnumerator SetLayer(Replace replace, float delay)
    {
        yield return new WaitForSeconds(delay);
        replace.SetToPosition(JohnyPosition, replace.unitIsland);
    }
}
