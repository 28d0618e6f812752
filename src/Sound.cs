using UnityEngine;

/// <summary>
/// A sound and its clips, played through the AudioSource beside it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Sound : MonoBehaviour
{
    public AudioClip[] clips;

    /// <summary>
    /// Plays the index-th clip, or the last one when index is past the end.
    /// </summary>
    public AudioSource PlaySequential(int index, float delay = 0)
    {
        var source = GetComponent<AudioSource>();
        source.clip = clips[Mathf.Min(index, clips.Length - 1)];
        source.PlayDelayed(delay);
        return source;
    }
}
