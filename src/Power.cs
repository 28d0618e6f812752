/// <summary>
/// Marks a power piece.
/// </summary>
public class Power : ECS.Component
{
}
