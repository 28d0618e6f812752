/// <summary>
/// Placeholder.
/// </summary>
public static class PiggyBankDemo
{
    public static void Run()
    {
    }
}
