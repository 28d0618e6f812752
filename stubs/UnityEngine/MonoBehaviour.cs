// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// Base of the project's scripts; the engine calls their Awake and Update.
    /// </summary>
    public class MonoBehaviour : Component
    {
    }
}
