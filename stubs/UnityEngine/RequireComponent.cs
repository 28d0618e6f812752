// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Names a component that AddComponent adds first when the GameObject lacks it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) => Type = type;

        public Type Type { get; }
    }
}
