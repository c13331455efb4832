/*
 * Loads an island's cell map from a JSON resource, builds a grid of nodes that each carry a zone
 * (map) id and a wall flag, and places saved units onto that grid as GameObjects. Start runs
 * LoadMap before InitGrid because the grid is built from islandMap. Units then come either from a
 * conversion resource into the user's unit data or from WorldManager's saved data, with one
 * coroutine per unit. When UnitPool reports all units loaded, the A* grid is rebuilt from the wall
 * flags and open zones are restored. Opening a zone updates user and world state, raises
 * OnZoneOpen so subscribed units unblock, and spreads one level to adjacent islands.
 */
using System;
using UnityEngine;
using SettlersEngine;
using LitJson;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Newtonsoft.Json;

public class Island : MonoBehaviour
{

    /// <summary>
    /// Raised with a map id when a zone opens. PlaceOnIsland subscribes each placed unit's Unblock
    /// to it, and UnblockUnits is where it is raised.
    /// </summary>
    public event Action<string> OnZoneOpen;

    /// <summary>
    /// When true, Start fills user unit data from the ToConvert resource instead of loading this
    /// island's saved units.
    /// </summary>
    public bool needLoadUnits;

    /// <summary>
    /// Together with y, this is the offset added to each converted unit's coordinates in
    /// ConvertUnitsFromFlash.
    /// </summary>
    public int x;
    public int y;
    /// <summary>
    /// Islands that receive the same zone opening, without passing it on further.
    /// </summary>
    public Island[] adjacentIslands;
    /// <summary>
    /// CheckTreasureResource reads x as a resource id and y as a map id.
    /// </summary>
    public Vector2[] zoneResources;
    [HideInInspector]
    public string islandName;
    [HideInInspector]
    public int cells;
    [HideInInspector]
    public int rows;
    [HideInInspector]
    public Island.GridNode[,] grid;

    [HideInInspector]
    public SpatialAStar<MyPathNode, object> aStar;

    [HideInInspector]
    public List<Replace> createdResources;

    [SerializeField]
    public IslandZoneManager zoneManager;

    /// <summary>
    /// Raw per-cell values from the map JSON; InitGrid turns 0 into a wall and any other value into
    /// the cell's zone id.
    /// </summary>
    private int[,] islandMap;

    private Dictionary<int, int> mapIdAndZoneSid = new Dictionary<int, int>();

    /// <summary>
    /// Grid position of the unit being placed. CalculateUnitDepth reads this field rather than the
    /// unit's own position, so it must be set before UpdateSortingOrder runs.
    /// </summary>
    private Vector2 sortPosition;

    private Dictionary<string, IslandZoneTrigger> islandZoneTriggers;

    [SerializeField]
    private List<string> openZones;

    private FloatingCloud[] floatingClouds;

    [SerializeField]
    private Unit heroOnIsland;

    /// <summary>
    /// Expects a map id, because openZones stores map ids.
    /// </summary>
    public bool IsOpenZone(string zoneID)
    {
        return openZones.Contains(zoneID);
    }

    /// <summary>
    /// Takes a zone sid. It records the sid once in the user's open zones and pending changes and
    /// in WorldManager.zonesData, then uses this island's map id for the local list and the unblock
    /// event. Neighbours are called with openAdjacentIslands false, so the opening reaches only
    /// direct neighbours and never recurses back.
    /// </summary>
    public void OpenIslandZone(string zoneId, bool openAdjacentIslands = true)
    {
        // zoneId must parse as an int here, or int.Parse throws a FormatException.
        if (UserController.instance.openZones.Contains(int.Parse(zoneId)) == false)
        {
            UserController.instance.openZones.Add(int.Parse(zoneId));
            WorldManager.instance.helper.AddZoneToCurrentChanges(zoneId, islandName);
        }

        if (!WorldManager.instance.zonesData.ContainsKey(zoneId))
        {
            WorldManager.instance.zonesData.Add(zoneId, islandName);
        }

        // zoneManager translates the sid into this island's map id, which is the form OnZoneOpen
        // and openZones both use.
        string mapId = zoneManager.GetMapId(zoneId);

        if (!openZones.Contains(mapId))
        {
            openZones.Add(mapId);
        }

        UnblockUnits(mapId);

        if (openAdjacentIslands)
        {
            foreach (Island adjacentIsland in adjacentIslands)
            {
                adjacentIsland.OpenIslandZone(zoneId, false);
            }
        }

        OpenZoneView(zoneId);
    }

    /// <summary>
    /// Destroys the zone's highlighter view; a zone without one is left unchanged.
    /// </summary>
    private void OpenZoneView(string zoneId)
    {
        CSHighlighterController zoneStructure = zoneManager.GetZoneStructure(zoneId).ZoneView;

        if (zoneStructure == null)
        {
            return;
        }

        zoneStructure.DestroyObject();
    }

    public void SetHero(Unit hero)
    {
        heroOnIsland = hero;
    }

    public Unit GetHero()
    {
        return heroOnIsland;
    }

    /// <summary>
    /// iId is not read; the call only moves the camera to the zone.
    /// </summary>
    public void OnHelp(string zoneId, int iId)
    {
        zoneManager.MoveToZone(zoneId);
    }

    /// <summary>
    /// True as soon as at least one zone is open on this island.
    /// </summary>
    public bool IsIslandAvailable()
    {
        if (openZones.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies each node's wall flag into a new MyPathNode array with the same [cells, rows] shape.
    /// MyPathNode.X holds the first grid index and Y the second. Call this after walls change so
    /// that paths take them into account.
    /// </summary>
    public void UpdatePathGrid()
    {
        MyPathNode[,] node = new MyPathNode[cells, rows];
        for (int y = 0; y < cells; y++)
        {
            for (int x = 0; x < rows; x++)
            {
                bool isWall = grid[y, x].isWall;
                node[y, x] = new MyPathNode { IsWall = isWall, X = y, Y = x };
            }
        }

        aStar = new SpatialAStar<MyPathNode, object>(node);
    }

    /// <summary>
    /// Clamps the footprint [start, start + size) to the grid and returns false if any covered cell
    /// is a wall. For example, position (10, 4) with size (2, 3) checks x 10..11 and y 4..6. The
    /// float-to-int casts truncate toward zero.
    /// </summary>
    public bool checkPlace(Vector2 positioninGrid, Vector2 size)
    {
        int startX = (int)positioninGrid.x;
        int startY = (int)positioninGrid.y;
        int endX = startX + (int)size.x;
        int endY = startY + (int)size.y;

        if (startX < 0)
        {
            startX = 0;
        }

        if (startY < 0)
        {
            startY = 0;
        }

        if (endX >= grid.GetLength(0))
        {
            endX = grid.GetLength(0) - 1;
        }

        if (endY >= grid.GetLength(1))
        {
            endY = grid.GetLength(1) - 1;
        }

        for (int nX = startX; nX < endX; nX++)
        {
            for (int nY = startY; nY < endY; nY++)
            {
                if (grid[nX, nY].isWall)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the point clamped to the grid bounds; for example, (-3, 200) on a 150 by 150 grid
    /// becomes (0, 149).
    /// </summary>
    public Vector2Int CheckWorkerPlace(Vector2Int input)
    {
        Vector2Int point = new Vector2Int(input.x, input.y);

        if (point.x < 0)
        {
            point.x = 0;
        }

        if (point.y < 0)
        {
            point.y = 0;
        }

        if (point.x >= grid.GetLength(0))
        {
            point.x = grid.GetLength(0) - 1;
        }

        if (point.y >= grid.GetLength(1))
        {
            point.y = grid.GetLength(1) - 1;
        }

        return point;
    }

    /// <summary>
    /// Returns 0 when the position is past the grid's upper bounds. Otherwise it looks up the
    /// cell's map id, translates it to a zone sid and parses that sid as an int.
    /// </summary>
    public int GetUnitZoneId(Vector2 position)
    {
        int x = (int)position.x;
        int y = (int)position.y;
        if (x >= cells)
            return 0;
        if (y >= rows)
            return 0;

        int zoneId = grid[x, y].zoneId;
        return int.Parse(zoneManager.GetZoneSid(zoneId.ToString()));
    }

    /// <summary>
    /// Returns the cell's raw map id as text, the same form that openZones holds.
    /// </summary>
    public string GetUnitMapId(Vector2 position)
    {
        int x = (int)position.x;
        int y = (int)position.y;

        string zoneId = grid[x, y].zoneId.ToString();

        return zoneId;
    }

    /// <summary>
    /// Truncates the absolute grid values to ints and maps them to an isometric local position. For
    /// example, grid (2, 4) gives cX = 2 * 0.44175 / 2 = 0.44175 and cY = 6 * 0.24225 / 2 =
    /// 0.72675, which returns (-0.44175, -0.72675). Increasing either grid axis moves the result
    /// downward.
    /// </summary>
    public static Vector2 ConvertToUnityDimention(Vector2 position)
    {
        float cX;
        float cY = 0;
        cX = ((int)Mathf.Abs(position.y) - (int)Mathf.Abs(position.x)) * 0.44175f / 2f;
        cY = ((int)Mathf.Abs(position.y) + (int)Mathf.Abs(position.x)) * 0.24225f / 2f;
        return new Vector2(-cX, -cY);
    }

    /// <summary>
    /// For a point produced from grid (gx, gy), this returns (-gx, -gy). For example, (-0.44175,
    /// -0.72675) gives -3 + -1 = -4 and -3 - -1 = -2, which returns (-2, -4). The forward
    /// conversion takes absolute values, so the result can be fed straight back into it.
    /// </summary>
    public static Vector2 ConvertToGridPosition(Vector2 position)
    {

        float cX = position.y / 0.24225f + position.x / 0.44175f;
        float cY = position.y / 0.24225f - position.x / 0.44175f;
        return new Vector2(cY, cX);
    }

    // Use this for initialization
    private void Start()
    {
        // Set before loading, so WorldManager already points at this island while units are
        // created.
        WorldManager.instance.currentIsland = this;
        // The GameObject name is also the key for the saved unit data used in Load.
        islandName = base.name;
        // Must run before InitGrid, which reads islandMap.
        LoadMap();
        InitGrid();

        if (needLoadUnits)
        {
            // This branch only appends converted entries to UserController's unit data; Load is
            // not called, so nothing is instantiated here.
            ConvertUnitsFromFlash(true);
        }
        else
        {
            this.Load();
        }

        InitAllHighlighters();
    }

    void InitAllHighlighters()
    {
        zoneManager.InitHighlighters();
    }

    // Load map from TextAsset
    private void LoadMap()
    {
        // Parse data
        TextAsset textAsset = (TextAsset)Resources.Load(("Islands/" + base.name), typeof(TextAsset));
        // Reads Resources/Islands/<name>. If the asset is missing, textAsset is null and this line
        // throws.
        MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
        StreamReader streamReader = new StreamReader(memoryStream);
        string text = streamReader.ReadToEnd();
        streamReader.Close();
        // The JSON is expected to hold mapWidth, mapHeight and a flat mapArray of cells * rows
        // values.
        JsonData jsonData = JsonMapper.ToObject(text);
        this.cells = int.Parse(jsonData["mapWidth"].ToString());
        this.rows = int.Parse(jsonData["mapHeight"].ToString());
        JsonData mapArray = jsonData["mapArray"];
        this.islandMap = new int[this.cells, this.rows];
        int index = 0;
        // Fills column by column, so entry index = i * rows + j; for example, with rows 100, entry
        // 205 goes to [2, 5].
        for (int i = 0; i < this.cells; i++)
        {
            for (int j = 0; j < this.rows; j++)
            {
                this.islandMap[i, j] = int.Parse(mapArray[index].ToString());
                index++;
            }
        }
        // The parsed values now live in islandMap, so the asset can be released.
        Resources.UnloadAsset(textAsset);
    }

    private void InitGrid()
    {
        // Cells whose map value is 0 become walls with zone 0. Every other cell is walkable and
        // takes its map value as its zone id.
        this.grid = new Island.GridNode[this.cells, this.rows];
        for (int i = 0; i < this.cells; i++)
        {
            for (int j = 0; j < this.rows; j++)
            {
                this.grid[i, j] = new Island.GridNode(0, false);
                if (this.islandMap[i, j] == 0)
                {
                    this.grid[i, j] = new Island.GridNode(0, true);
                }
                else
                {
                    this.grid[i, j] = new Island.GridNode(this.islandMap[i, j], false);
                }
            }
        }
    }

    private static bool UnitDataContainsSid()
    {
        // Flattens WorldManager's per-island unit dictionaries and reports whether any unit has
        // sid "285".
        return WorldManager.instance.unitData.SelectMany(dicKeyValue => dicKeyValue.Value, (dicKeyValue, unitDataKeyValue) => unitDataKeyValue.Value).Any(unitData => unitData.sid == "285");
    }

    // Load objects from saveload system
    // Start creating objects
    private void Load()
    {
        // An island with no saved entry gets an empty dictionary, so a count of 0 is registered.
        Dictionary<string, UnitData> data = WorldManager.instance.unitData.ContainsKey(islandName) ? (WorldManager.instance.unitData[islandName]) : new Dictionary<string, UnitData>();

        // The expected count and the OnUnitsLoad handler are both set up before any AddUnit
        // coroutine starts. Each unit reports back through UnitPool.AddUnit or
        // DecrementUnitLoadCount.
        UnitPool.Instance.RegistrateLoadUnits(data.Count);
        UnitPool.OnAllUnitsLoad += OnUnitsLoad;

        foreach (KeyValuePair<string, UnitData> kvp in data)
        {
            StartCoroutine(AddUnit(kvp.Value));
        }
        // Logged once the coroutines have been started, not when they finish.
        PaiLogger.AddLog("Load Island was finished");
    }

    /// <summary>
    /// If PrefabsManager lacks the prefab, waits for the asset-bundle coroutine to load it. If the
    /// prefab is still missing, the unit is not placed and only the pool's load count is
    /// decremented.
    /// </summary>
    public IEnumerator AddUnit(UnitData data)
    {
        if (!PrefabsManager.instance.ContainsUnit(data.sid))
        {
            yield return StartCoroutine(AssetBundleLoader.instance.AddToPrefabsManager(data.sid));
        }

        GameObject prefabunit = PrefabsManager.instance.GetUnit(data.sid);

        if (prefabunit != null)
        {
            GameObject go = Instantiate(prefabunit, Vector3.zero, Quaternion.identity);
            PlaceOnIsland(go, data);
        }
        else
        {
            UnitPool.Instance.DecrementUnitLoadCount();
        }
    }

    /// <summary>
    /// Keeps each child renderer's offset from the first renderer's order and rebases the orders on
    /// the computed depth. For example, orders 5 and 7 with depth 300 become 300 and 302. Tile
    /// decor keeps its prefab orders. The unit needs at least one SpriteRenderer, or renderers[0]
    /// throws.
    /// </summary>
    public void UpdateSortingOrder(Unit unitScript)
    {
        if (unitScript is TileDecor)
            return;
        if (Replace.Is<TileDecor>(unitScript))
            return;

        SpriteRenderer[] renderers = unitScript.GetComponentsInChildren<SpriteRenderer>(true);
        int shift = 0;
        int startZ = renderers[0].sortingOrder; //prefab oreder from born
        string sortingLayer = "Default";
        foreach (SpriteRenderer itemSR in renderers)
        {
            shift = itemSR.sortingOrder - startZ;
            int zDepth = CalculateUnitDepth(unitScript);
            itemSR.sortingOrder = zDepth + shift;
        }
    }

    /// Place objects on Island by saveload data
    private void PlaceOnIsland(GameObject unit, UnitData data)
    {
        if (unit == null)
        {
            Debug.LogError("No gameObject for " + data.sid);
            return;
        }

        // A saved capacity of 0 is replaced by the sid definition's capacity when that capacity is
        // positive.
        if (data.capacity == 0)
        {
            if (StorageManager.GetSid(int.Parse(data.sid)).capacity > 0)
            {
                data.capacity = StorageManager.GetSid(int.Parse(data.sid)).capacity;
            }
        }
        
        Unit newUnitScript = unit.GetComponentInChildren<Unit>();

        // The unit unblocks when its zone opens; every unit starts with isBlocked set further
        // down.
        OnZoneOpen += newUnitScript.Unblock;
        newUnitScript.unitData = data;

        string spriteString = newUnitScript.sid;

        Replace replace = newUnitScript.replace;

        if (newUnitScript.type == "Resource")
            createdResources.Add(replace);

        // The size comes from the sid definition, with height as x and width as y.
        newUnitScript.SetSize(new Vector2(StorageManager.GetSid(int.Parse(data.sid)).height,
            StorageManager.GetSid(int.Parse(data.sid)).width));

        Vector2 unitSize = newUnitScript.GetSize();
        Vector2 position = new Vector2(data.x, data.z);

        // Clamps the footprint so it ends no later than cells-1 and rows-1; for example, cells
        // 100, x 98 and size x 3 give x = 96.
        if (position.x < 0)
            position.x = 0;
        if ((position.x + unitSize.x) > (cells - 1))
        {
            position.x = cells - 1 - unitSize.x;
        }
        if (position.y < 0)
            position.y = 0;
        if ((position.y + unitSize.y) > (rows - 1))
        {
            position.y = rows - 1 - unitSize.y;
        }

        // Stored for CalculateUnitDepth, which UpdateSortingOrder calls further down.
        sortPosition = position;

        try
        {
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }

        unit.transform.parent = transform;

        replace.unitIsland = this;
        replace.id = data.id;
        replace.positionInGrid = position;
        replace.isBlocked = true;
        // Units shown in a friend's world are made static.
        if(WorldManager.instance.worldState == WorldState.FRIEND_WORLD)
        {
            replace.isStatic = true;
        }
        // From here on, position holds local Unity coordinates, while replace.positionInGrid keeps
        // the grid ones.
        position = ConvertToUnityDimention(position);

        // Parsing the coordinate text with int.Parse requires whole-number grid coordinates.
        int zoneId = grid[int.Parse(replace.positionInGrid.x.ToString()), int.Parse(replace.positionInGrid.y.ToString())].zoneId;
        string zoneSId = zoneManager.GetZoneSid(zoneId.ToString());

        float zDepth = 0;
        // z stays 0; drawing order comes from sortingOrder instead.
        unit.transform.localPosition = new Vector3(position.x, position.y, zDepth);

        UpdateSortingOrder(newUnitScript);

        UnitsManager.instance.AddUnit(newUnitScript);

        // Registered in UnitPool under its save id.
        UnitPool.Instance.AddUnit(replace.id, newUnitScript);
    }

    /// <summary>
    /// Builds two corners around sortPosition from the unit size and sums their coordinates times
    /// 10, rounded. For example, sortPosition (10, 20) with size (2, 3) gives corners (7, 23) and
    /// (12, 22), a sum of 64 and a depth of 640. Cells further along either axis get higher orders,
    /// so they draw in front.
    /// </summary>
    int CalculateUnitDepth(Unit unit)
    {
        Vector2 corner1 = new Vector2(sortPosition.x - unit.GetSize().y, sortPosition.y + unit.GetSize().y);
        Vector2 corner2 = new Vector2(sortPosition.x + unit.GetSize().x, sortPosition.y + unit.GetSize().x);
        int zDepth = System.Convert.ToInt32((corner1.x + corner2.x + (corner1.y + corner2.y)) * 10);

        return zDepth;
    }

    /// <summary>
    /// Adds the unit to every footprint cell's occupant list, without duplicates. Tile decor and
    /// walkers leave cells passable. Any other unit also sets isWall, which A* sees only after
    /// UpdatePathGrid. In that solid branch, out-of-grid cells are swallowed by the catch.
    /// </summary>
    public void UnitPlaceToGrid(Unit unit)
    {
        if (unit == null)
        {
            return;
        }
        Vector2 positionInGrid = unit.replace.positionInGrid;

        Vector2 unitSize = unit.GetSize();

        bool translucentUnit = Replace.Is<TileDecor>(unit) || unit.replace.isWalker;
        if (translucentUnit)
        {
            for (int i = (int)positionInGrid.x; i < positionInGrid.x + unitSize.x; i++)
            {
                for (int k = (int)positionInGrid.y; k < positionInGrid.y + unitSize.y; k++)
                {
                    if (!grid[i, k].obj.Contains(unit))
                    {
                        grid[i, k].obj.Add(unit);
                    }
                }
            }

        }
        else
        {
            for (int i = (int)positionInGrid.x; i < positionInGrid.x + unitSize.x; i++)
            {
                for (int k = (int)positionInGrid.y; k < positionInGrid.y + unitSize.y; k++)
                {
                    try
                    {
                        grid[i, k].isWall = true;
                        if (!grid[i, k].obj.Contains(unit))
                        {
                            grid[i, k].obj.Add(unit);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks the same footprint as UnitPlaceToGrid, but from an explicit position and size. Heroes,
    /// animals, slaves and tile decor are recorded as occupants without setting walls.
    /// </summary>
    private void Take(Vector2 position, Vector2 unitSize, Unit takeUnit)
    {

        int cntDirt = 0;
        bool holderUnit = takeUnit is Hero || takeUnit is Animal || takeUnit is Slave || Replace.Is<TileDecor>(takeUnit);
        if (holderUnit)
        {
            for (int i = (int)position.x; i < position.x + unitSize.x; i++)
            {
                for (int k = (int)position.y; k < position.y + unitSize.y; k++)
                {
                    if (!grid[i, k].obj.Contains(takeUnit))
                    {
                        grid[i, k].obj.Add(takeUnit);
                    }
                    cntDirt++;
                }
            }

        }
        else
        {
            for (int i = (int)position.x; i < position.x + unitSize.x; i++)
            {
                for (int k = (int)position.y; k < position.y + unitSize.y; k++)
                {
                    try
                    {
                        grid[i, k].isWall = true;
                        if (!grid[i, k].obj.Contains(takeUnit))
                        {
                            grid[i, k].obj.Add(takeUnit);
                        }
                        cntDirt++;
                    }
                    catch
                    {

                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds A* from the current wall flags, restores open zones, then unsubscribes from the
    /// static event so this handler runs only once.
    /// </summary>
    void OnUnitsLoad()
    {
        PaiLogger.AddLog("OnUnitsLoad");
        UpdatePathGrid();
        LoadOpenZone();

        UnitPool.OnAllUnitsLoad -= OnUnitsLoad;
    }

    private void LoadOpenZone()
    {
        // The list is replaced rather than merged, so only zones listed in WorldManager.zonesData
        // remain open.
        openZones = new List<string>();

        foreach (var zone in WorldManager.instance.zonesData)
        {
            string zoneId = zone.Key;

            // Only zones known to this island's zoneManager are opened, with their units unblocked
            // and their views removed.
            if (zoneManager.ContainsZoneId(zoneId))
            {
                string mapId = zoneManager.GetMapId(zoneId);
                openZones.Add(mapId);
                UnblockUnits(mapId);
                OpenZoneView(zoneId);
            }
        }
    }

    private void UnblockUnits(string mapId)
    {
        // May be null when no unit has subscribed yet.
        if (OnZoneOpen != null)
        {
            OnZoneOpen(mapId);
        }
    }

    /// <summary>
    /// True when the cell's zone (map) id is in openZones.
    /// </summary>
    public bool IsThisGridIsOpen(int i, int j)
    {

        string zoneId = grid[i, j].zoneId.ToString();
        bool result = openZones.Contains(zoneId);
        return result;
    }

    /// <summary>
    /// For each entry whose x equals resourceId, converts y from a map id to a zone sid and opens
    /// that zone, adjacent islands included. Several matching entries open several zones.
    /// </summary>
    public void CheckTreasureResource(int resourceId)
    {
        for (int i = 0; i < zoneResources.Length; i++)
        {
            if ((int)zoneResources[i].x == resourceId)
            {
                string zoneId = zoneManager.GetZoneSid(((int)zoneResources[i].y).ToString());
                OpenIslandZone(zoneId);
            }
        }
    }

    private void ConvertUnitsFromFlash(bool convertId)
    {
        // Reads Resources/ToConvert/<name> as a UnitData array; convertId is not read.
        TextAsset textAsset = (TextAsset)Resources.Load("ToConvert/" + base.name, typeof(TextAsset));
        MemoryStream memoryStream = new MemoryStream(textAsset.bytes);
        StreamReader streamReader = new StreamReader(memoryStream);
        string json = streamReader.ReadToEnd();
        streamReader.Close();

        int x = this.x;
        int y = this.y;
        int id = 0;

        this.x = x;
        this.y = y;

        // A member that fails to deserialize is logged and marked handled, so it does not abort
        // the whole array.
        JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Error = delegate (object o, Newtonsoft.Json.Serialization.ErrorEventArgs e)
            {
                Debug.Log("Deserialize error: " + e.ErrorContext.Error.InnerException.Message);
                Debug.Log("Member: " + e.ErrorContext.Member.ToString());
                Debug.Log("object: " + e.ErrorContext.OriginalObject.ToString());
                e.ErrorContext.Handled = true;
            }
        };

        var unitData = JsonConvert.DeserializeObject<UnitData[]>(json, jsonSerializerSettings);
        foreach (var data in unitData)
        {
            //if coords belong to island
            if (data.x < 0 || data.z < 0 || data.x > this.cells || data.z > this.rows)
            {
                continue;
            }

            // The offset is applied after the bounds check, so the check uses the file's
            // island-local coordinates; for example, x = 10 with this.x = 100 is stored as 110.
            data.x += x;
            data.z += y;

            // The counter is incremented first, so the new id is one above the previous value;
            // that same value is the dictionary key, and Add throws on a duplicate key.
            UserController.instance.id++;
            data.id = (int)UserController.instance.id;
            data.formulaId = new List<string>();
            data.capacity = StorageManager.GetSid(int.Parse(data.sid)).capacity;
            UserController.instance.unitData.Add(UserController.instance.id.ToString(), data);
        }
    }

    /// <summary>
    /// One cell: its zone (map) id, whether it blocks placement and paths, and its own list of the
    /// units covering it.
    /// </summary>
    public class GridNode
    {
        public GridNode(int setId, bool setWall)
        {
            this.zoneId = setId;
            this.isWall = setWall;
            this.obj = new List<Unit>();
        }

        public int zoneId;
        public bool isWall;

        public List<Unit> obj;
    }
}
