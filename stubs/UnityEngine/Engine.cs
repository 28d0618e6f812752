// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine's part: runs frames and sets serialized fields as scenes would.
    /// </summary>
    public static class Engine
    {
        private const BindingFlags Declared =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

        /// <summary>
        /// Advances Time by dt, then calls Update on every live MonoBehaviour active in the hierarchy.
        /// </summary>
        public static void Frame(float dt)
        {
            Time.time += dt;
            Time.deltaTime = dt;
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.inPrefab)
                {
                    Call(behaviour, "Update");
                }
            }
        }

        /// <summary>
        /// Makes the root of a prefab built in code. A prefab is no part of the scene: components
        /// added to its tree don't wake and the frame doesn't update them; its clones are scene objects.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { isPrefab = true };
        }

        /// <summary>
        /// Sets a field, private ones too, declared on the target's type or any base type.
        /// </summary>
        public static void SetField(object target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, Declared);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Calls the parameterless method of that name declared in a project type of the target's hierarchy.
        /// </summary>
        internal static void Call(Component target, string name)
        {
            for (var type = target.GetType(); type.Namespace != "UnityEngine"; type = type.BaseType)
            {
                var method = type.GetMethod(name, Declared, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        /// <summary>
        /// Copies the serialized fields (public, or marked SerializeField; not NonSerialized) of the
        /// source's types below Component, pointing objects of the cloned tree at their clones.
        /// </summary>
        internal static void CopySerializedFields(
            Component source, Component target, Dictionary<Object, Object> clones)
        {
            for (var type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                // The engine's own components keep all their settings.
                bool engineType = type.Namespace == "UnityEngine";
                foreach (var field in type.GetFields(Declared))
                {
                    bool serialized = engineType || field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (!serialized || field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    var value = field.GetValue(source);
                    if (value is Object original && clones.TryGetValue(original, out Object clone))
                    {
                        value = clone;
                    }
                    field.SetValue(target, value);
                }
            }
        }
    }
}
