namespace Coconut
{
    /// <summary>
    /// Integer 2D point or size. A value type, so copies such as `var ret = p1;` can be changed
    /// without touching the original.
    /// </summary>
    public struct Vector2i
    {
        public int x;
        public int y;

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public Vector2i(System.Drawing.Point point)
        {
            this.x = point.X;
            this.y = point.Y;
        }
        public Vector2i Clone()
        {
            return new Vector2i(this.x, this.y);
        }
        public static Vector2i operator +(Vector2i a, Vector2i b)
        {
            return new Vector2i(a.x + b.x, a.y + b.y);
        }
        public static Vector2i operator -(Vector2i a, Vector2i b)
        {
            return new Vector2i(a.x - b.x, a.y - b.y);
        }
    }
}
