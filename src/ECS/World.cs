/*
 * Tracks live entities and systems, with each system's listed component types kept at the same
 * index. An entity joins a system when it holds all of those types, which is checked as components
 * or systems are added; Leave sends EntityRemoved before dropping it. Update and Destroy visit
 * systems in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace ECS
{
    /// <summary>
    /// Holds the entities and the systems, and keeps each system's Entities to the entities that
    /// have every component type the system listed.
    /// </summary>
    public class World
    {
        private readonly List<Entity> entities = new List<Entity>();
        private readonly List<ISystem> systems = new List<ISystem>();
        /// <summary>
        /// Parallel to systems: entry i is the type list that system i filled in during
        /// SetComponentTypes.
        /// </summary>
        private readonly List<List<Type>> systemTypes = new List<List<Type>>();

        public Entity CreateEntity()
        {
            var entity = new Entity(this);
            entities.Add(entity);
            return entity;
        }

        public T CreateSystem<T>() where T : System, new()
        {
            var system = new T();
            Add(system);
            return system;
        }

        public T AddSystem<T>(T system) where T : MonoBehaviourSystem<T>
        {
            Add(system);
            return system;
        }

        public T GetSystem<T>() where T : class
        {
            return systems.Find((system) => system is T) as T;
        }

        public void Update(float dt)
        {
            for (int i = 0; i < systems.Count; i++)
            {
                systems[i].Step(dt);
            }
        }

        public void Destroy()
        {
            for (int i = 0; i < systems.Count; i++)
            {
                systems[i].Destroy();
            }
        }

        internal void ComponentAdded(Entity entity)
        {
            // Components added to an entity that has left the world make it join no system.
            if (!entities.Contains(entity))
            {
                return;
            }
            for (int i = 0; i < systems.Count; i++)
            {
                TryJoin(i, entity);
            }
        }

        /// <summary>
        /// Each system that holds the entity (and listed type, unless type is null) gets
        /// EntityRemoved while it still lists the entity, which then leaves.
        /// </summary>
        internal void Leave(Entity entity, Type type)
        {
            for (int i = 0; i < systems.Count; i++)
            {
                var system = systems[i];
                if ((type == null || systemTypes[i].Contains(type)) && system.Entities.Contains(entity))
                {
                    system.EntityRemoved(entity);
                    system.Entities.Remove(entity);
                }
            }
        }

        internal void RemoveEntity(Entity entity)
        {
            entities.Remove(entity);
            // The entity is taken off the list first, so components added later no longer make it
            // join; a null type makes every system holding it let go.
            Leave(entity, null);
        }

        private void Add(ISystem system)
        {
            var components = new System.ComponentList();
            system.SetComponentTypes(components);
            // The index is read before the add so that TryJoin finds this system and its types at
            // the same position.
            int index = systems.Count;
            systems.Add(system);
            systemTypes.Add(components.Types);
            // Initialize runs before existing entities join, so the system's EntityAdded calls
            // come after it.
            system.Initialize(this);
            for (int i = 0; i < entities.Count; i++)
            {
                TryJoin(index, entities[i]);
            }
        }

        /// <summary>
        /// A system that listed no component types holds no entities.
        /// </summary>
        private void TryJoin(int index, Entity entity)
        {
            var types = systemTypes[index];
            var system = systems[index];
            // The Contains check stops repeats: a system listing A and B gets one EntityAdded when
            // B is added to an entity holding A, and none when A is added again.
            if (types.Count > 0 && types.TrueForAll(entity.Has) && !system.Entities.Contains(entity))
            {
                system.Entities.Add(entity);
                system.EntityAdded(entity);
            }
        }
    }
}
