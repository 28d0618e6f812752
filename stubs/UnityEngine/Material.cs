// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A material; only passed around.
    /// </summary>
    public class Material : Object
    {
    }
}
