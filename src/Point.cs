/// <summary>
/// A cell coordinate on the board. Compared by value, so it can key a HashSet.
/// </summary>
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
