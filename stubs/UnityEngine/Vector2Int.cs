// Stand-in for UnityEngine.Vector2Int: a 2D vector of ints.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }

        public override string ToString() => $"({x}, {y})";
    }
}
