// Stand-in for the Unity engine's Vector2Int: a pair of integers (grid cells, sizes).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int
    {
        public int x, y;
        public Vector2Int(int x, int y) { this.x = x; this.y = y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }
}
