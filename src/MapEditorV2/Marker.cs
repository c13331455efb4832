/*
 * Each frame casts a ray from the mouse onto layer 4, where DrawGridCell's submeshes carry
 * colliders, and turns the hit into grid coordinates. While the right button is held it writes
 * markerZone into a square of DrawGridCell._grid, then moves the Cursor to the hovered cell.
 * Cursor also reads the static markerSize and markerZone, which the SetSize and SetZone overloads
 * set.
 */
using UnityEngine;

namespace MapEditorV2
{
    public class Marker : MonoBehaviour
    {
        public static int markerSize = 1;
        Camera camera;

        public static int markerZone = 0;
        // Use this for initialization
        void Start()
        {
            camera = Camera.main;
        }
        

        // Update is called once per frame
        void Update()
        {

            RaycastHit hit;
            Ray r = camera.ScreenPointToRay(Input.mousePosition);
            int layerMask = 1 << 4;
            if (Physics.Raycast(r, out hit, 100f, layerMask))
            {
                Transform objHit = hit.transform;
                // The offset is negated, so cells inside the grid come back at or below zero and
                // Mathf.Abs turns them into indices.
                Vector2 cord = DrawGridCell.ConvertToGridDimension((Vector2)(-hit.point + objHit.transform.position));

                if (Input.GetMouseButton(1))
                {
                    // Brush is a square of side 2*markerSize-1 around the hit cell: size 2 paints
                    // offsets -1 to 1, a 3x3 block; cells past the upper bounds are skipped.
                    for (int i = -markerSize + 1; i < markerSize; i++)
                    {
                        for (int j = -markerSize + 1; j < markerSize; j++)
                        {
                            if (Mathf.Abs((int)cord.x + i) < DrawGridCell._grid.GetLength(0) && Mathf.Abs((int)cord.y + j) < DrawGridCell._grid.GetLength(1))
                            {
                                DrawGridCell._grid[Mathf.Abs((int)cord.x + i), Mathf.Abs((int)cord.y + j)].zoneId = markerZone;
                            }
                        }
                    }
                }




                if (cord.x <= 0 && cord.y <= 0)
                {
                    Cursor.SetCursor(Mathf.Abs((int)cord.x), Mathf.Abs((int)cord.y));
                }
            }

        }
        public void SetSize(int size)
        {
            markerSize = size;
        }

        public void SetSize(string size)
        {
            SetSize(int.Parse(size));
        }

        public void SetZone(int zone)
        {
            markerZone = zone;
        }
        public void SetZone(string zone)
        {
            // Text that is not a whole number is logged and the zone stays unchanged.
            if (int.TryParse(zone, out int zoneint))
            {
                SetZone(zoneint);
            }
            else
                Debug.LogError(zone);
        }
    }


}
