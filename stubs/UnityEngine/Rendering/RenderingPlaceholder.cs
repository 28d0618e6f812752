// Plain stand-in for the Unity engine (UnityEngine.Rendering): only the members this project calls.
namespace UnityEngine.Rendering
{
    /// <summary>
    /// Keeps the namespace in the assembly so that "using UnityEngine.Rendering;" compiles; nothing uses it.
    /// </summary>
    internal class RenderingPlaceholder
    {
    }
}
