// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A particle effect; keeps only its timings and whether it was started.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration { get; set; }

        public float startLifetime { get; set; }

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }
}
