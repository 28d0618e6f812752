/// <summary>
/// Placeholder.
/// </summary>
public static class PreviewDemo
{
    public static void Run()
    {
    }
}
