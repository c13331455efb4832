/*
 * Static grid queries on an Island: point bounds checks, testing whether a rectangle fits on open
 * cells, and a spiral search for the nearest place a rectangle fits. All read the static island,
 * which SetGrid sets; FindClosestRect sets it from WorldManager.instance.currentIsland itself,
 * while the others need an earlier SetGrid.
 */
using UnityEngine;

public class MapHelper : MonoBehaviour {


    static Island island;
    public static void SetGrid(Island _island) {
        island = _island;
    }

    /// <summary>
    /// Upper bounds are inclusive, so x equal to island.cells still passes; IsRectOnMap adds strict
    /// checks before indexing the grid.
    /// </summary>
    public static bool IsPointOnMap(Vector2Int point) {
        if (point.x < 0)
            return false;
        if (point.y < 0)
            return false;
        if (point.x > island.cells)
            return false;
        if (point.y > island.rows)
            return false;

        return true;
    }

    /// <summary>
    /// Tests the rectsize.x by rectsize.y block whose lowest corner is point; a zero size has no
    /// cells to test and returns true.
    /// </summary>
    public static bool IsRectOnMap(Vector2Int point, Vector2Int rectsize) {

        for (int g = 0; g < rectsize.x; g++) {
            for (int h = 0; h < rectsize.y; h++) {
                Vector2Int vector2Int = new Vector2Int(point.x + g, point.y + h);
                if (vector2Int.x >= island.cells) {
                    return false;
                }
                if (vector2Int.y >= island.rows) {
                    return false;
                }
                if (!IsPointOnMap(vector2Int))
                {
                    return false;
                }
                if (island.grid[vector2Int.x, vector2Int.y].isWall)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Maps 0, 1, 2, 3, 4 to 0, 0, 1, -1, 2, since -1 * i / 2 truncates toward zero.
    /// </summary>
    private static int GetTwoDirectionInt(int i) {
        int result;
        if (i % 2 == 0) {
            result = i / 2;
        }
        else {
            result = -1 * i / 2;
        }
        return result;
    }

    public static void CreateTestCube(Vector2Int v2) {
        GameObject g = GameObject.CreatePrimitive(PrimitiveType.Cube);
        g.transform.position = new Vector3(v2.x, v2.y);
    }

    /// <summary>
    /// Walks an outward square spiral from point, testing each position as a rectangle origin, and
    /// returns the first that fits or (-1, -1) after 2499 tries.
    /// </summary>
    public static Vector2Int FindClosestRect(Vector2Int point, Vector2Int rectsize) {
        SetGrid(WorldManager.instance.currentIsland);

        int Xstart = point.x;
        int Ystart = point.y;

        int maxleft = Xstart;
        int minleft = Xstart;
        int maxdown = Ystart;
        int mindown = Ystart;


        int direction = (int)DirectionXY.D_X_LEFT; 


        int maxpoint = 50;
        for (int i = 1; i < maxpoint * maxpoint; i++)
        {

            if (IsRectOnMap(new Vector2Int(Xstart, Ystart), rectsize))
            {
                return new Vector2Int(Xstart, Ystart);
            }


            // Each leg goes one step past the furthest point reached on that side before turning:
            // from (5,5) it visits (4,5), (4,4), (5,4), (6,4), (6,5), (6,6), then heads left.
            switch (direction)
            {
                case (int)DirectionXY.D_X_LEFT:
                    Xstart--;
                    if (Xstart < minleft)
                    {
                        direction = (int)DirectionXY.D_Y_LEFT;
                        minleft = Xstart;
                    }
                    break;
                case (int)DirectionXY.D_Y_LEFT:
                    Ystart--;
                    if (Ystart < mindown)
                    {
                        direction = (int)DirectionXY.D_X_RIGHT;
                        mindown = Ystart;
                    }
                    break;
                case (int)DirectionXY.D_X_RIGHT:
                    Xstart++;
                    if (Xstart > maxleft)
                    {
                        direction = (int)DirectionXY.D_Y_RIGHT;
                        maxleft = Xstart;
                    }
                    break;

                case (int)DirectionXY.D_Y_RIGHT:
                    Ystart++;
                    if (Ystart > maxdown)
                    {
                        direction = (int)DirectionXY.D_X_LEFT;
                        maxdown = Ystart;
                    }
                    break;
            }

        }
        return new Vector2Int(-1, -1);

    }

}
