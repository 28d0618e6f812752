using System;
using UnityEngine;

/// <summary>
/// A serialized reference to a Sound.
/// </summary>
[Serializable]
public class SoundReference
{
    [SerializeField] private Sound sound;

    public Sound Sound
    {
        get { return sound; }
    }

    public void Play()
    {
        PlayDelayed(0);
    }

    /// <summary>
    /// Starts the sound's first clip after delay; started gets the playing source.
    /// </summary>
    public void PlayDelayed(float delay, Action<AudioSource> started = null)
    {
        var source = sound.PlaySequential(0, delay);
        if (started != null)
        {
            started(source);
        }
    }
}
