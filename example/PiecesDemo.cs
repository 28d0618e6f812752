/// <summary>
/// Placeholder.
/// </summary>
public static class PiecesDemo
{
    public static void Run(Level level)
    {
    }
}
