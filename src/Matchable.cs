/// <summary>
/// A piece's match group, as the game's matching sets it.
/// </summary>
public class Matchable : ECS.Component
{
    public int GroupSize { get; set; }
    public int MinToTriggerAttack { get; set; }
    public int MatchGroup { get; set; }
}
