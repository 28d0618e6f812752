/*
 * Works over entities that carry a Renderable. Step creates each entity's view object the first
 * time it sees the entity, lets every IVisualComponent on that object bind to the entity, then
 * copies the board position onto the object on every step. EntityRemoved unbinds those components
 * and destroys the object. Database must be set before a Step meets an entity that has no object
 * yet.
 */
using System.Collections.Generic;
using ECS;
using UnityEngine;

/// <summary>
/// Spawns the prefab of each Renderable entity, keeps it at the entity's Transform2d position and
/// destroys it when the entity goes. The Renderable keeps pointing at a destroyed object.
/// </summary>
public class RenderSystem : ECS.System
{
    public EntityPrefabDatabase Database { get; set; }

    protected override void SetComponentTypes(ComponentList components)
    {
        components.Add<Renderable>();
    }

    protected override void Step(float dt)
    {
        for (int i = 0; i < Entities.Count; i++)
        {
            var entity = Entities[i];
            var renderable = entity.GetComponent<Renderable>();
            // A null GameObject marks an entity not yet spawned, so the spawn runs only while no
            // object is held.
            if (renderable.GameObject == null)
            {
                var go = Object.Instantiate(Database.GetPrefab(renderable.PrefabId));
                var visuals = go.GetComponents<IVisualComponent>();
                for (int j = 0; j < visuals.Length; j++)
                {
                    visuals[j].Create(entity);
                }
                renderable.GameObject = go;
            }

            var transform2d = entity.GetComponent<Transform2d>();
            if (transform2d != null)
            {
                var transform = renderable.Transform;
                // Only x and y come from the board; z keeps the object's own depth.
                transform.localPosition = new Vector3(transform2d.Position.x, transform2d.Position.y, transform.localPosition.z);
            }
        }
    }

    protected override void EntityRemoved(Entity e)
    {
        var go = e.GetComponent<Renderable>().GameObject;
        // An entity removed before its first Step has no object to tear down.
        if (go == null)
        {
            return;
        }
        var visuals = go.GetComponents<IVisualComponent>();
        for (int i = 0; i < visuals.Length; i++)
        {
            visuals[i].Destroy();
        }
        Object.Destroy(go);
    }
}
