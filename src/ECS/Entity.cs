using System;
using System.Collections.Generic;

namespace ECS
{
    /// <summary>
    /// A bag of components, one of each type, living in a World.
    /// </summary>
    public class Entity
    {
        private readonly Dictionary<Type, Component> components = new Dictionary<Type, Component>();

        internal Entity(World world)
        {
            World = world;
        }

        public World World { get; private set; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.Entity = this;
            components[typeof(T)] = component;
            World.ComponentAdded(this);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            Component component;
            components.TryGetValue(typeof(T), out component);
            return (T)component;
        }

        /// <summary>
        /// The systems that listed T see EntityRemoved while the component is still readable.
        /// </summary>
        public void RemoveComponent<T>() where T : Component
        {
            if (components.ContainsKey(typeof(T)))
            {
                World.Leave(this, typeof(T));
                components.Remove(typeof(T));
            }
        }

        /// <summary>
        /// Leaves the world; the components stay readable.
        /// </summary>
        public void Remove()
        {
            World.RemoveEntity(this);
        }

        internal bool Has(Type type)
        {
            return components.ContainsKey(type);
        }
    }
}
