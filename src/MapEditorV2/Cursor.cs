/*
 * Draws one quad on this object's MeshFilter that outlines the map editor's brush area, sized by
 * Marker.markerSize and textured with the atlas tile of Marker.markerZone. Start stores the
 * instance in the static _this, so SetCursor works only after Start has run. Corners go through
 * DrawGridCell.ConvertToUnityDimention, so the cursor lines up with the grid quads.
 */
using UnityEngine;

namespace MapEditorV2
{
    public class Cursor : MonoBehaviour
    {

        Vector3[] vertices;
        int[] triangeles;
        Vector2[] uvs;
        public static Cursor _this;
        // Use this for initialization
        void Start()
        {
            _this = this;
            vertices = new Vector3[4];
            uvs = new Vector2[vertices.Length];
            triangeles = new int[vertices.Length / 4 * 6];
        }

        public static void SetCursor(int i, int j) {
            _this.setCursor(i, j);
        }
        public void setCursor(int i, int j)
        {
            // Half-extent of the brush: size 1 gives 0.5, covering one cell; size 2 gives 1.5, so
            // after the +0.5 shift the edges run from i-1 to i+2, the same three cells per side
            // that Marker paints.
            float x = Marker.markerSize - 0.5f;
            float y = Marker.markerSize - 0.5f;

            
            Vector3 upLeft = new Vector3(-x + i, -y  + j, 00);
            Vector3 upRight = new Vector3(x + i, -y  + j, 00);
            Vector3 downLeft = new Vector3(-x + i, y  + j, 00);
            Vector3 downRight = new Vector3(x + i, y  + j, 00);
            

            vertices[0] = DrawGridCell.ConvertToUnityDimention(upLeft + new Vector3(0.5f, 0.5f, 0));
            vertices[1] = DrawGridCell.ConvertToUnityDimention(upRight + new Vector3(0.5f, 0.5f, 0));
            vertices[2] = DrawGridCell.ConvertToUnityDimention(downLeft + new Vector3(0.5f, 0.5f, 0));
            vertices[3] = DrawGridCell.ConvertToUnityDimention(downRight + new Vector3(0.5f, 0.5f, 0));

            triangeles[0] = 0;
            triangeles[1] = 1;
            triangeles[2] = 2;
            triangeles[3] = 3;
            triangeles[4] = 2;
            triangeles[5] = 1;

            int number = Marker.markerZone;
            int x_2 = number % 5;
            int y_2 = 4 - number / 5;
            int cell = 5;

            // Same 5x5 atlas lookup as DrawGridCell.SetColorNode: zone 7 picks column 2, row 3, so
            // the UVs span (0.4,0.6) to (0.6,0.8).
            uvs[3] = new Vector2(((x_2 * 1f) / cell), ((y_2 * 1f) / cell));
            uvs[2] = new Vector2(((x_2 * 1f) / cell), ((y_2 * 1f) / cell) + (1f / cell));
            uvs[1] = new Vector2(((x_2 * 1f) / cell) + (1f / cell), ((y_2 * 1f) / cell));
            uvs[0] = new Vector2(((x_2 * 1f) / cell) + (1f / cell), ((y_2 * 1f) / cell) + (1f / cell));


            Mesh mesh = GetComponent<MeshFilter>().mesh;
            mesh.vertices = vertices;
            mesh.triangles = triangeles;
            mesh.uv = uvs;
            mesh.RecalculateBounds();
        }

    }
}
