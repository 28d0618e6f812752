namespace ECS
{
    /// <summary>
    /// Data attached to an entity, stored by its exact type.
    /// </summary>
    public abstract class Component
    {
        public Entity Entity { get; internal set; }
    }
}
