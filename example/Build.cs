using UnityEngine;

/// <summary>
/// Builds in code what scenes and prefabs would hold: objects, their serialized fields, curves and
/// sounds.
/// </summary>
public static class Build
{
    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    /// <summary>
    /// Sets serialized fields, as the engine does from a scene or prefab.
    /// </summary>
    public static T Set<T>(T target, params (string name, object value)[] fields)
    {
        foreach (var field in fields)
        {
            Engine.SetField(target, field.name, field.value);
        }
        return target;
    }

    /// <summary>
    /// A curve through the values at even steps over 0..1.
    /// </summary>
    public static AnimationCurve Curve(params float[] values)
    {
        var keys = new Keyframe[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            keys[i] = new Keyframe(i / (values.Length - 1f), values[i]);
        }
        return new AnimationCurve(keys);
    }

    public static UIElement Element(GameObject gameObject, float width, float height)
    {
        return Set(gameObject.AddComponent<UIElement>(), ("size", new Vector2(width, height)));
    }

    /// <summary>
    /// A sound object with one clip of each length, and a reference to it.
    /// </summary>
    public static SoundReference Sound(string name, params float[] clipLengths)
    {
        var sound = new GameObject(name).AddComponent<Sound>();
        sound.clips = new AudioClip[clipLengths.Length];
        for (int i = 0; i < clipLengths.Length; i++)
        {
            sound.clips[i] = new AudioClip { name = name + i, length = clipLengths[i] };
        }
        return Set(new SoundReference(), ("sound", sound));
    }
}
