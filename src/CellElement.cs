/// <summary>
/// Marks an entity as an element that sits in a board cell.
/// </summary>
public class CellElement : ECS.Component
{
}
