/// <summary>
/// Placeholder.
/// </summary>
public static class GoalsDemo
{
    public static void Run(Level level)
    {
    }
}
