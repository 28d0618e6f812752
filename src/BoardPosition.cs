/// <summary>
/// The board cell an entity stands on.
/// </summary>
public class BoardPosition : ECS.Component
{
    public Point Position { get; set; }
}
