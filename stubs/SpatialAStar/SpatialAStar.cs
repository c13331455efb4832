// Stand-in for the SettlersEngine SpatialAStar path finder: a plain A* over the grid of nodes the
// game hands it (grid[x, y]), moving to the 8 neighbours (diagonal steps cost the square root of 2),
// through nodes whose IsWalkable says yes. The path runs from the start cell to the end cell, both
// included; no path gives null.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SettlersEngine
{
    public interface IPathNode<TUserContext>
    {
        bool IsWalkable(TUserContext inContext);
    }

    public class SpatialAStar<TPathNode, TUserContext> where TPathNode : IPathNode<TUserContext>
    {
        readonly TPathNode[,] grid;
        readonly int width, height;

        public SpatialAStar(TPathNode[,] inGrid)
        {
            grid = inGrid;
            width = inGrid.GetLength(0);
            height = inGrid.GetLength(1);
        }

        public LinkedList<TPathNode> Search(Vector2 inStartNode, Vector2 inEndNode, TUserContext inUserContext)
        {
            int sx = (int)inStartNode.x, sy = (int)inStartNode.y, ex = (int)inEndNode.x, ey = (int)inEndNode.y;
            if (!Inside(sx, sy) || !Walkable(ex, ey, inUserContext)) return null;

            var cost = new float[width, height];
            var cameFrom = new int[width, height];
            var closed = new bool[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++) { cost[x, y] = float.PositiveInfinity; cameFrom[x, y] = -1; }

            var open = new PriorityQueue<int, float>();
            cost[sx, sy] = 0f;
            open.Enqueue(sx * height + sy, Estimate(sx, sy, ex, ey));
            while (open.TryDequeue(out int current, out _))
            {
                int cx = current / height, cy = current % height;
                if (closed[cx, cy]) continue;
                closed[cx, cy] = true;
                if (cx == ex && cy == ey) return Walk(current);
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int nx = cx + dx, ny = cy + dy;
                        if ((dx == 0 && dy == 0) || !Inside(nx, ny) || closed[nx, ny] || !Walkable(nx, ny, inUserContext)) continue;
                        float g = cost[cx, cy] + (dx != 0 && dy != 0 ? 1.41421356f : 1f);
                        if (g >= cost[nx, ny]) continue;
                        cost[nx, ny] = g;
                        cameFrom[nx, ny] = current;
                        open.Enqueue(nx * height + ny, g + Estimate(nx, ny, ex, ey));
                    }
            }
            return null;

            LinkedList<TPathNode> Walk(int end)
            {
                var path = new LinkedList<TPathNode>();
                for (int i = end; i >= 0; i = cameFrom[i / height, i % height]) path.AddFirst(grid[i / height, i % height]);
                return path;
            }
        }

        bool Inside(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height; }

        bool Walkable(int x, int y, TUserContext context) { return Inside(x, y) && grid[x, y] != null && grid[x, y].IsWalkable(context); }

        // The length of the shortest 8-way route on an empty grid: never more than the real cost.
        static float Estimate(int x, int y, int ex, int ey)
        {
            int dx = Math.Abs(x - ex), dy = Math.Abs(y - ey);
            return Math.Max(dx, dy) + 0.41421356f * Math.Min(dx, dy);
        }
    }
}
