// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object: a name, an id, cloning and destruction.
    /// </summary>
    public class Object
    {
        private static int lastInstanceId;

        private readonly int instanceId = ++lastInstanceId;

        internal bool destroyed;

        public virtual string name { get; set; }

        public int GetInstanceID() => instanceId;

        /// <summary>
        /// Clones the whole GameObject tree of the original (a GameObject or a component) as a root
        /// object and returns the clone of the original.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var clones = new Dictionary<Object, Object>();
            var originals = new List<Component>();
            source.Clone(null, clones, originals);
            foreach (var component in originals)
            {
                Engine.CopySerializedFields(component, (Component)clones[component], clones);
            }
            foreach (var component in originals)
            {
                Engine.Call((Component)clones[component], "Awake");
            }
            return (T)clones[original];
        }

        /// <summary>
        /// Destroys at once: a GameObject leaves its parent and its tree's components stop being live;
        /// a component leaves its GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null, false);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.Kill();
        }

        public static void DestroyImmediate(Object obj) => Destroy(obj);

        internal virtual void Kill() => destroyed = true;
    }
}
