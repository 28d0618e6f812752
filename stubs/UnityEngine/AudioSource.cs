// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// Plays a clip: it is playing from the start call until the delay and the clip's length have
    /// passed on Time.time.
    /// </summary>
    public class AudioSource : Component
    {
        private float endTime;

        public AudioClip clip { get; set; }

        public bool isPlaying => Time.time < endTime;

        public void PlayDelayed(float delay) => endTime = Time.time + delay + clip.length;
    }
}
