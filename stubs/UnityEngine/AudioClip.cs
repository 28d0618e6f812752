// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A sound; only its length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
