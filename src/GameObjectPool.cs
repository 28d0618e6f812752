using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive clones of a prefab for reuse.
/// </summary>
public class GameObjectPool
{
    private readonly GameObject prefab;
    private readonly Stack<GameObject> pooled = new Stack<GameObject>();

    public GameObjectPool(GameObject prefab, int count)
    {
        this.prefab = prefab;
        for (int i = 0; i < count; i++)
        {
            var go = Object.Instantiate(prefab);
            go.SetActive(false);
            pooled.Push(go);
        }
    }

    /// <summary>
    /// A pooled clone made active, or a new one when the pool is empty.
    /// </summary>
    public GameObject Instantiate()
    {
        var go = pooled.Count > 0 ? pooled.Pop() : Object.Instantiate(prefab);
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Deactivates the clone and keeps it, taken out of its parent so that it outlives the parent.
    /// </summary>
    public void Destroy(GameObject go)
    {
        go.transform.SetParent(null, false);
        go.SetActive(false);
        pooled.Push(go);
    }
}
