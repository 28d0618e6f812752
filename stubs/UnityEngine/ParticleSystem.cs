// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// A particle effect; keeps only its timings.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration { get; set; }

        public float startLifetime { get; set; }

        public void Play()
        {
        }
    }
}
