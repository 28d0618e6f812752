// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A component that acts: the base of MonoBehaviour, Animation and AudioSource.
    /// </summary>
    public class Behaviour : Component
    {
    }
}
