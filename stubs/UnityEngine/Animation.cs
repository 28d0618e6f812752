// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A legacy animation player; keeps only whether it was started.
    /// </summary>
    public class Animation : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
