/*
 * A serializable, mutable pair of integers, x and y, set together by its constructor.
 */
using System;

namespace Code.Utils
{
    [Serializable]
    public struct Point
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
