// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A data asset, made with new.
    /// </summary>
    public class ScriptableObject : Object
    {
    }
}
