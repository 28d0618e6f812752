using UnityEngine;

/// <summary>
/// Helpers on GameObject.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Sets the layer of the object and of every object beneath it.
    /// </summary>
    public static void SetLayerRecursively(this GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        var transform = gameObject.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetLayerRecursively(layer);
        }
    }
}
