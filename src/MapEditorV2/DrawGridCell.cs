/*
 * Builds and edits an isometric map of zone IDs. LoadMap reads a JSON map from Resources/Islands,
 * builds a mesh of one quad per cell split into child submeshes within VertLimit vertices each,
 * and allocates the static _grid. Each quad's UVs pick a tile of a 5x5 atlas by its cell's zoneId;
 * Marker paints zone IDs into _grid, and Update recolors every quad from it each frame before
 * overlaying the Walk path and Replace position. SaveMap writes the zone array back into the JSON
 * text kept from the last LoadMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using LitJson;
using System.Reflection;
using UnityEngine.UI;
using System.Linq;
using Assets.Scripts.Code.Tools;
using PlaceHolders;
namespace MapEditorV2
{
    public class GridOptions
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class DrawGridCell : MonoBehaviour, IGridDebug
    {
        public Material mat;
        public InputField HeightGridpublic;
        public InputField WeightGridpublic;

        /// <summary>
        /// Shared zone map indexed [x, y]; Marker writes it and Update reads it, so its size has to
        /// match WidthGrid and HeightGrid once a grid is built.
        /// </summary>
        public static GridNode[,] _grid;
        int SubMeshCount;

        [SerializeField]
        Replace rep;
        [SerializeField]
        Walk walk;

        public static DrawGridCell instance;

        public string filenamesuf = "_1";
        public string NameLocation = "4";
        /// <summary>
        /// Per-submesh vertex cap; the chunk index math assumes a multiple of 4, as 65000 is, so no
        /// quad is split across two submeshes.
        /// </summary>
        public int VertLimit = 65000;
        public bool ShowBlockedZone = true;

        /// <summary>
        /// JSON text from the last LoadMap; SaveMap parses and edits this text, so it needs a prior
        /// load and keeps any keys other than the map size and array.
        /// </summary>
        string jsonStr;

        private int HeightGrid;
        private int WidthGrid;
        List<Mesh> mesh = new List<Mesh>();
        List<Vector3[]> vertices = new List<Vector3[]>();
        List<int[]> triangeles = new List<int[]>();
        List<Vector2[]> uvs = new List<Vector2[]>();
        List<GameObject> GridObjects = new List<GameObject>();
        public struct GridNode
        {
            public int zoneId;
            public bool isWall;
            public GridNode(int setId, bool setWall)
            {
                zoneId = setId;
                isWall = setWall;
            }
        }

        public void SaveMap()
        {
            Debug.Log(jsonStr.Length.ToString());

            JsonData o1 = JsonMapper.ToObject(jsonStr);

            o1["mapWidth"] = WidthGrid;
            o1["mapHeight"] = HeightGrid;
            int number = 0;
            JsonData arrr = new JsonData();
            arrr.SetJsonType(JsonType.Array);
            o1["mapArray"] = arrr;
            // Writes with x as the outer loop, the order LoadMap reads back, so a 2x3 map is
            // stored as (0,0),(0,1),(0,2),(1,0) and so on.
            for(int i = 0; i< WidthGrid; i++)
            {
                for(int j = 0; j < HeightGrid; j++)
                {
                    arrr.Add(_grid[i, j].zoneId);
                    number++;
                }
            }

            jsonStr = JsonMapper.ToJson(o1).ToString();
            Debug.Log(jsonStr.Length.ToString());
            try
            {
                // Writes under Application.dataPath/Resources/Islands, the folder LoadMap reads
                // through Resources.Load with the same name; failures are logged, not thrown.
                StreamWriter sw = new StreamWriter(Application.dataPath + "/Resources/Islands/" + NameLocation + filenamesuf + ".json");
                sw.Write(jsonStr);
                sw.Close();
            }
            catch (Exception e)
            {
                Debug.LogError("Write error " + e);
            }
        }

        public void LoadMap()
        {
            // Resources.Load takes the name without the .json extension, here NameLocation
            // followed by filenamesuf, such as "4_1" with the defaults.
            TextAsset txtAsset = (TextAsset)Resources.Load("Islands/"+ NameLocation + filenamesuf, typeof(TextAsset));
            MemoryStream memStream = new MemoryStream(txtAsset.bytes);
            StreamReader sr = new StreamReader(memStream);
            jsonStr = sr.ReadToEnd();
            sr.Close();

            JsonData o1 = JsonMapper.ToObject(jsonStr);

            int ArrayWidth = int.Parse(o1["mapWidth"].ToString());
            int ArrayHeight = int.Parse(o1["mapHeight"].ToString());

            JsonData arrayNodes = o1["mapArray"];
            GridOptions gridOption = new GridOptions();
            gridOption.Width = ArrayWidth;
            gridOption.Height = ArrayHeight;

            // The mesh is built before _grid is reallocated; building only writes UVs and never
            // reads the grid.
            CreateGrid(gridOption);

            _grid = new GridNode[gridOption.Width, gridOption.Height];

            int number = 0;

            // mapArray is flat with x outer: for a map 3 high, element 4 is cell (1,1).
            for (int i = 0; i < ArrayWidth; i++)
            {
                for (int j = 0; j < ArrayHeight; j++)
                {
                    _grid[i, j].zoneId = int.Parse(arrayNodes[number].ToString());
                    number++;
                }
            }
            // For each loaded type whose name contains "Island", moves this object onto the
            // scene's Island so the grid sits over it.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                Type[] assemblyTypes = assembly.GetTypes();
                foreach (Type type in assemblyTypes)
                {
                    if (type.ToString().Contains("Island"))
                    {
                        Island Island = FindObjectOfType<Island>();
                        transform.position = Island.transform.position;
                    }
                }
            }




            Resources.UnloadAsset(txtAsset);
            // Path and position overlays come from the Replace and Walk components of the object
            // named Aquaman.
            rep = GameObject.Find("Aquaman").GetComponent<Replace>();
            walk = GameObject.Find("Aquaman").GetComponent<Walk>();

        }


        public void CreateGrid(GridOptions gridoprions)
        {
            if (mesh.Count != 0)
            {
                DeleteGrid();
            }
            _GenerateMesh(gridoprions.Width, gridoprions.Height);
        }
        /// <summary>
        /// Uses SubMeshCount from the last generation, which matches the number of child objects it
        /// created.
        /// </summary>
        public void DeleteGrid()
        {
            for (int i = 0; i < SubMeshCount + 1; i++)
            {
                Destroy(GridObjects[i]);
            }
            GridObjects.Clear();
            vertices.Clear();
            triangeles.Clear();
            uvs.Clear();
            mesh.Clear();
        }

        /// <summary>
        /// Builds an empty grid from the two input fields, with WeightGridpublic as the width;
        /// int.Parse throws on non-numeric text, and every cell starts at zone 0.
        /// </summary>
        public void TestStart()
        {
            GridOptions gp = new GridOptions();
            gp.Width = int.Parse(WeightGridpublic.text);
            gp.Height = int.Parse(HeightGridpublic.text);
            CreateGrid(gp);
            _grid = new GridNode[gp.Width, gp.Height];  
        }

        private void RealStart()
        {
            GridOptions gp = new GridOptions();
            gp.Width = _grid.GetLength(0);
            gp.Height = _grid.GetLength(1);
            CreateGrid(gp);

        }


        private void _GenerateMesh(int xLength, int yLength)
        {
            Debug.Log("Generate mesh" + xLength + " " + yLength);

            HeightGrid = yLength;
            WidthGrid = xLength;  
            // Four vertices per cell, and SubMeshCount + 1 chunks: a 200x100 grid has 80000
            // vertices, so SubMeshCount is 1 and the chunks hold 65000 and 15000.
            int VERT = xLength * 4 * yLength;
            SubMeshCount = VERT / VertLimit;
            Debug.Log(SubMeshCount);
            for (int j = 0; j < SubMeshCount + 1; j++)
            {
                GameObject g = new GameObject();
                g.AddComponent<MeshRenderer>();
                g.AddComponent<MeshFilter>();
                // Layer 4 is the layer Marker raycasts against, and the BoxCollider added below is
                // what those rays hit.
                g.layer = 4;
                g.transform.parent = transform;
                g.name = "SubMesh";
                g.transform.localPosition = new Vector3();
                g.GetComponent<Renderer>().material = gameObject.GetComponent<Renderer>().sharedMaterial;
                GridObjects.Add(g);
                g.GetComponent<MeshFilter>().sharedMesh = new Mesh();
                mesh.Add(g.GetComponent<MeshFilter>().sharedMesh);
                int NumberOfVertices;

                // The last chunk takes the remainder; when VERT is an exact multiple of VertLimit
                // it gets zero vertices.
                if (j == SubMeshCount)
                {
                    NumberOfVertices = VERT - VertLimit * SubMeshCount;
                }
                else
                {
                    NumberOfVertices = VertLimit;
                }

                vertices.Add(new Vector3[NumberOfVertices]);
                uvs.Add(new Vector2[vertices[j].Length]);
                triangeles.Add(new int[vertices[j].Length / 4 * 6]);

            }
            // Cell k sits at x = k % width and y = k / width, so cells are numbered row by row
            // along x.
            for (int i = 0; i < VERT / 4; i++)
            {
                CreateVertex(i, xLength);
                CreateTriangles(i);
                SetColorNode(i % WidthGrid, i / WidthGrid, ColorOfGrid.Red);
            }

            for (int j = 0; j < SubMeshCount + 1; j++)
            {
                if (mesh[j] == null)
                {
                    Debug.LogError("Null");
                }
                mesh[j].vertices = vertices[j];
                mesh[j].triangles = triangeles[j];
                mesh[j].uv = uvs[j];
                mesh[j].RecalculateBounds();
                GridObjects[j].AddComponent<BoxCollider>();
            }

        }

        public int RuleForNode(int i, int j)
        {
            return _grid[i, j].zoneId;
        }


        /// <summary>
        /// Overlays the Walk path in yellow, or its start and end points when there is no path, and
        /// the Replace position in purple; nothing is drawn while rep is unset.
        /// </summary>
        public void AdditionalNodes()
        {
            if (rep)
            {
                if (walk.GetPath() != null)
                {
                    foreach (MyPathNode e in walk.GetPath())
                    {
                        SetColorNode(e.X, e.Y, ColorOfGrid.Yellow);
                    }
                }
                else
                {
                    SetColorNode((int)walk.startSearch.x, (int)walk.startSearch.y, ColorOfGrid.Yellow);
                    SetColorNode((int)walk.endSearch.x, (int)walk.endSearch.y, ColorOfGrid.Yellow);
                }
                SetColorNode((int)rep.positionInGrid.x, (int)rep.positionInGrid.y, ColorOfGrid.Purple);
            }



        }

        /// <summary>
        /// Rewrites every cell's UVs from _grid, applies overlays afterwards so they win, then
        /// pushes each submesh's UV array to its mesh; runs each frame so painting shows at once.
        /// </summary>
        private void ChangeUV()
        {
            for (int j = 0; j < WidthGrid; j++)
                for (int k = 0; k < HeightGrid; k++)
                {
                    SetColorNode(j, k, RuleForNode(j, k));
                }
            AdditionalNodes();

            for (int j = 0; j < SubMeshCount + 1; j++)
            {
                if (j < mesh.Count && j < uvs.Count)
                {
                    mesh[j].uv = uvs[j];
                }
            }


        }

        /// <summary>
        /// Isometric grid-to-world projection with each axis truncated to a whole cell: cell (1,0)
        /// maps to (0.220875, -0.121125) and cell (0,1) to (-0.220875, -0.121125).
        /// </summary>
        public static Vector2 ConvertToUnityDimention(Vector2 position)
        {
            float y = 0;
            float x = 0;
            x = ((int)Mathf.Abs(position.y) - (int)Mathf.Abs(position.x)) * 0.44175f * 1 / 2;
            y = ((int)Mathf.Abs(position.y) + (int)Mathf.Abs(position.x)) * 0.24225f * 1 / 2;
            return new Vector2(-x, -y);
        }

        /// <summary>
        /// Exact inverse of ConvertToUnityDimention without truncation: (0.220875, -0.121125)
        /// returns (1,0). Marker passes the negated hit offset, so cells come back as values at or
        /// below zero.
        /// </summary>
        public static Vector2 ConvertToGridDimension(Vector2 position)
        {
            float y = 0;
            float x = 0;
            x = position.x / 0.44175f + position.y / 0.24225f;
            y = position.y / 0.24225f - position.x / 0.44175f;
            return new Vector2(-y, -x);
        }
        /// <summary>
        /// The +0.5 shift puts corners on whole coordinates, so cell (x,y) covers x to x+1 and y to
        /// y+1 before projection.
        /// </summary>
        private void CreateVertex(int number, int xLength)
        {
            float x = 0.5f;
            float y = 0.5f;

            int YforVerts = number / xLength;
            int XforVerts = number % xLength;
            // Chunk and offset of the cell's first vertex: cell 20000 starts at vertex 80000,
            // which with VertLimit 65000 is chunk 1, offset 15000.
            int ArrayFirstIndex = number * 4 / VertLimit;
            int ArraySecondIndex = number * 4 - ArrayFirstIndex * VertLimit;

            Vector3 upLeft = new Vector3(-x + XforVerts, -y + YforVerts, 00);
            Vector3 upRight = new Vector3(x + XforVerts, -y + YforVerts, 00);
            Vector3 downLeft = new Vector3(-x + XforVerts, y + YforVerts, 00);
            Vector3 downRight = new Vector3(x + XforVerts, y + YforVerts, 00);
            vertices[ArrayFirstIndex][ArraySecondIndex] = ConvertToUnityDimention(upLeft + new Vector3(x, y, 0));
            vertices[ArrayFirstIndex][ArraySecondIndex + 1] = ConvertToUnityDimention(upRight + new Vector3(x, y, 0));
            vertices[ArrayFirstIndex][ArraySecondIndex + 2] = ConvertToUnityDimention(downLeft + new Vector3(x, y, 0));
            vertices[ArrayFirstIndex][ArraySecondIndex + 3] = ConvertToUnityDimention(downRight + new Vector3(x, y, 0));
        }

        private void CreateTriangles(int number)
        {
            int ArrayFirstIndex = number * 4 / VertLimit;
            int ArraySecondIndex = number * 4 - ArrayFirstIndex * VertLimit;
            // Offset in the chunk's triangle array: for cell 20000 that is 120000 - 97500 = 22500,
            // which equals 15000 / 4 * 6.
            int ArrayThirdIndex = number * 6 - ArrayFirstIndex * VertLimit / 4 * 6;
            triangeles[ArrayFirstIndex][ArrayThirdIndex + 0] = ArraySecondIndex + 0;
            triangeles[ArrayFirstIndex][ArrayThirdIndex + 1] = ArraySecondIndex + 1;
            triangeles[ArrayFirstIndex][ArrayThirdIndex + 2] = ArraySecondIndex + 2;
            triangeles[ArrayFirstIndex][ArrayThirdIndex + 3] = ArraySecondIndex + 3;
            triangeles[ArrayFirstIndex][ArrayThirdIndex + 4] = ArraySecondIndex + 2;
            triangeles[ArrayFirstIndex][ArrayThirdIndex + 5] = ArraySecondIndex + 1;

        }

        /// <summary>
        /// Maps the cell's quad to tile (textx, texty) of a size-by-size atlas, with tile edges at
        /// multiples of 1/size.
        /// </summary>
        private void SetUv(int number, int textx, int texty, int size)
        {
            int ArrayFirstIndex = number * 4 / VertLimit;
            int ArraySecondIndex = number * 4 - ArrayFirstIndex * VertLimit;

            uvs[ArrayFirstIndex][ArraySecondIndex + 3] = new Vector2(((textx * 1f) / size), ((texty * 1f) / size));
            uvs[ArrayFirstIndex][ArraySecondIndex + 2] = new Vector2(((textx * 1f) / size), ((texty * 1f) / size) + (1f / size));
            uvs[ArrayFirstIndex][ArraySecondIndex + 1] = new Vector2(((textx * 1f) / size) + (1f / size), ((texty * 1f) / size));
            uvs[ArrayFirstIndex][ArraySecondIndex + 0] = new Vector2(((textx * 1f) / size) + (1f / size), ((texty * 1f) / size) + (1f / size));
        }

        public void SetColorNode(int i, int j, int Number)
        {
            // Zone n picks column n % 5 and row 4 - n / 5: zone 0 is the top-left tile, zone 7
            // column 2, row 3.
            SetUv(i + j * WidthGrid, Number % 5, 4 - Number / 5, 5);
        }

        /// <summary>
        /// The fixed colors reuse the atlas's top row, so Green, Red, Purple and Yellow look like
        /// zones 0, 1, 2 and 3.
        /// </summary>
        public void SetColorNode(int i, int j, ColorOfGrid color)
        {
            switch (color)
            {
                case ColorOfGrid.Green: SetUv(i + j * WidthGrid, 0, 4, 5); break;
                case ColorOfGrid.Red: SetUv(i + j * WidthGrid, 1, 4, 5); break;
                case ColorOfGrid.Purple: SetUv(i + j * WidthGrid, 2, 4, 5); break;
                case ColorOfGrid.Yellow: SetUv(i + j * WidthGrid, 3, 4, 5); break;
            }
        }

        // Update is called once per frame
        void Update()
        {
            ChangeUV();
        }




    }
}
