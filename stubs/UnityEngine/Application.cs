// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// The running application: always playing.
    /// </summary>
    public static class Application
    {
        public static bool isPlaying => true;
    }
}
