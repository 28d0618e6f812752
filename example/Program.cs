/// <summary>
/// The start: plays the engine's part for the level scene, the goal preview and the piggy-bank
/// view, and prints what each part of the game did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var level = new Level();
        BoardDemo.Run(level);
        PiecesDemo.Run(level);
        GoalsDemo.Run(level);
        PreviewDemo.Run();
        PiggyBankDemo.Run();
    }
}
