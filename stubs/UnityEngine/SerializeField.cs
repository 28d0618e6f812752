// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a non-public field that the engine serializes (and Instantiate copies).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
