/*
 * Gives each color in Colors.colors a numeric ID, then attaches an IslandGridSwitcher, child
 * container and Grid record to every Island found in the scene; Start destroys this GameObject one
 * frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class IslandMarkup : MonoBehaviour
{
    public List<Grid> containers { get; private set; }

    public GameObject CellPrefab;

    public Dictionary<int, Color> IDColor;

    private IEnumerator Start()
    {
        // The yield delays destruction by one frame.
        yield return null;
        Destroy(this.gameObject);
    }

    public void Initialize()
    {
        IDColor = new Dictionary<int, Color>();
        int i = 0;
        // IDs follow enumeration order, so the first color gets 0 and the second 1; i rises each
        // pass, so Add never sees a duplicate key.
        foreach (var item in Colors.colors)
        {
            IDColor.Add(i, Colors.HexToColor(item));
            i++;
        }

        initIslands();
    }

    private List<Island> GetIslandList()
    {
        // Only active Island objects are returned.
        var islands = FindObjectsOfType<Island>();
        return islands.ToList();
    }

    private void initIslands()
    {
        var allIslands = GetIslandList();
        containers = new List<Grid>(allIslands.Count);
        foreach (var island in allIslands)
        {
            GameObject g = new GameObject("Grid Container");
            g.transform.parent = island.transform;
            IslandGridSwitcher switcher = island.gameObject.AddComponent<IslandGridSwitcher>();
            Grid grid = new Grid { island = island };
            containers.Add(grid);
            // Each switcher is initialized after its Grid is already in containers.
            switcher.Initialize(grid, this);
        }
    }

    public class Grid
    {
        public Island island { get; set; }
    }
}
