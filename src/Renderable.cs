/*
 * Holds an entity's GameObject with its PrefabId and InFront values; assigning the GameObject
 * raises GameObjectChanged, and Transform reads through to it.
 */
using System;
using UnityEngine;

/// <summary>
/// An entity drawn by the RenderSystem from the prefab of PrefabId.
/// </summary>
public class Renderable : ECS.Component
{
    private GameObject gameObject;

    public event Action<Renderable> GameObjectChanged;

    public EntityType PrefabId { get; set; }

    public bool InFront { get; set; }

    public GameObject GameObject
    {
        get { return gameObject; }
        set
        {
            // Stored before the event fires, so handlers already see the new object.
            gameObject = value;
            if (GameObjectChanged != null)
            {
                GameObjectChanged(this);
            }
        }
    }

    public Transform Transform
    {
        // Null while no GameObject is assigned, rather than throwing.
        get { return gameObject == null ? null : gameObject.transform; }
    }
}
