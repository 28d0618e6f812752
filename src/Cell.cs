/// <summary>
/// Marks an entity as a board cell.
/// </summary>
public class Cell : ECS.Component
{
}
