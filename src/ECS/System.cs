/*
 * Gives plain classes the same hook set as MonoBehaviourSystem: the explicit ISystem members
 * forward to protected virtual hooks that are empty by default. A subclass declares the component
 * types it wants by adding them to the ComponentList passed to SetComponentTypes.
 */
using System;
using System.Collections.Generic;

namespace ECS
{
    /// <summary>
    /// A plain system: the World steps it and keeps its Entities to those having every listed
    /// component type.
    /// </summary>
    public abstract class System : ISystem
    {
        /// <summary>
        /// The component types an entity needs to belong to a system.
        /// </summary>
        public class ComponentList
        {
            /// <summary>
            /// Add does not check for repeats, so adding a type twice lists it twice.
            /// </summary>
            private readonly List<Type> types = new List<Type>();

            /// <summary>
            /// Internal, so only code in this assembly reads the list; subclasses can only add to
            /// it.
            /// </summary>
            internal List<Type> Types
            {
                get { return types; }
            }

            /// <summary>
            /// Returns this so calls chain, as in
            /// components.Add&lt;Cell&gt;().Add&lt;BoardPosition&gt;().
            /// </summary>
            public ComponentList Add<T>() where T : Component
            {
                types.Add(typeof(T));
                return this;
            }
        }

        private readonly List<Entity> entities = new List<Entity>();

        /// <summary>
        /// Returns the same list each time, not a copy.
        /// </summary>
        public List<Entity> Entities
        {
            get { return entities; }
        }

        protected virtual void SetComponentTypes(ComponentList components)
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

        void ISystem.SetComponentTypes(ComponentList components)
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
