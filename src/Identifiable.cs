/// <summary>
/// The kind of piece an entity is.
/// </summary>
public class Identifiable : ECS.Component
{
    public EntityType Id { get; set; }
}
