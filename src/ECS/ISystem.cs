using System.Collections.Generic;

namespace ECS
{
    /// <summary>
    /// How the World reaches the protected hooks of both kinds of system.
    /// </summary>
    internal interface ISystem
    {
        List<Entity> Entities { get; }
        void SetComponentTypes(System.ComponentList components);
        void Initialize(World world);
        void EntityAdded(Entity e);
        void EntityRemoved(Entity e);
        void Step(float dt);
        void Destroy();
    }
}
