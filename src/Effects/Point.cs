namespace Effects
{
    /// <summary>A pixel position in a texture.</summary>
    public class Point { public int x, y; public Point(int x, int y) { this.x = x; this.y = y; } }
}
