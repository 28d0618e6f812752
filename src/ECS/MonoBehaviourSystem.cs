/*
 * Lets a Unity component act as an ECS system. Each ISystem member is implemented explicitly and
 * forwards to a protected virtual hook that does nothing unless a subclass overrides it, so only
 * code holding the object as ISystem can call the hooks. Subclasses name themselves as T, as
 * CameraSystem does.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ECS
{
    /// <summary>
    /// A system that is a component on a GameObject; added with World.AddSystem and stepped by
    /// the World like a plain System.
    /// </summary>
    public abstract class MonoBehaviourSystem<T> : MonoBehaviour, ISystem where T : MonoBehaviourSystem<T>
    {
        /// <summary>
        /// Entities hands out this same list object, not a copy.
        /// </summary>
        private readonly List<Entity> entities = new List<Entity>();

        public List<Entity> Entities
        {
            get { return entities; }
        }

        /// <summary>
        /// Inside namespace ECS, System names the ECS.System class, so this is its ComponentList.
        /// </summary>
        protected virtual void SetComponentTypes(System.ComponentList components)
        {
        }

        protected virtual void Initialize(World world)
        {
        }

        protected virtual void EntityAdded(Entity e)
        {
        }

        protected virtual void EntityRemoved(Entity e)
        {
        }

        protected virtual void Step(float dt)
        {
        }

        protected virtual void Destroy()
        {
        }

        void ISystem.SetComponentTypes(System.ComponentList components)
        {
            SetComponentTypes(components);
        }

        void ISystem.Initialize(World world)
        {
            Initialize(world);
        }

        void ISystem.EntityAdded(Entity e)
        {
            EntityAdded(e);
        }

        void ISystem.EntityRemoved(Entity e)
        {
            EntityRemoved(e);
        }

        void ISystem.Step(float dt)
        {
            Step(dt);
        }

        void ISystem.Destroy()
        {
            Destroy();
        }
    }
}
