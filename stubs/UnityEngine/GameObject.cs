// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene: its Transform first, then its other components.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) => activeSelf = value;

        internal bool inPrefab
        {
            get { return isPrefab || (transform.parent != null && transform.parent.gameObject.inPrefab); }
        }

        /// <summary>
        /// Adds the components that T requires when missing, then a new T, and calls its Awake.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() => (T)Add(typeof(T));

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var component in components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Fills results with the matching components of this object and its descendants that are
        /// active in the hierarchy.
        /// </summary>
        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            if (activeInHierarchy)
            {
                Collect(results);
            }
        }

        private void Collect<T>(List<T> results)
        {
            results.AddRange(GetComponents<T>());
            foreach (var child in transform.children)
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Collect(results);
                }
            }
        }

        private Component Add(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Exists(required.Type.IsInstanceOfType))
                {
                    Add(required.Type);
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (!inPrefab)
            {
                Engine.Call(component, "Awake");
            }
            return component;
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
            }
        }

        /// <summary>
        /// Makes a copy of this tree under parent: its state and new, blank components. Records each
        /// original's clone in clones and the originals still to fill (all but Transforms) in originals.
        /// </summary>
        internal GameObject Clone(Transform parent, Dictionary<Object, Object> clones, List<Component> originals)
        {
            var clone = new GameObject(name);
            clone.layer = layer;
            clone.activeSelf = activeSelf;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            clone.transform.SetParent(parent, false);
            clones[this] = clone;
            clones[transform] = clone.transform;
            for (int i = 1; i < components.Count; i++)
            {
                var component = (Component)Activator.CreateInstance(components[i].GetType(), true);
                clone.Attach(component);
                clones[components[i]] = component;
                originals.Add(components[i]);
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Clone(clone.transform, clones, originals);
            }
            return clone;
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (var component in components)
            {
                component.Kill();
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Kill();
            }
        }
    }
}
