/*
 * Tints each UISprite beneath this object with the entity's Colorable colour when it is made for
 * an entity; without a Colorable, the sprites keep their colour.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints the UISprites beneath it with the entity's Colorable colour.
/// </summary>
public class ColorableVisual : MonoBehaviour, IVisualComponent
{
    private readonly List<UISprite> sprites = new List<UISprite>();

    public void Create(ECS.Entity entity)
    {
        var colorable = entity.GetComponent<Colorable>();
        if (colorable == null)
        {
            return;
        }
        // Refills the reused list with the UISprites on this object and beneath it.
        GetComponentsInChildren(sprites);
        for (int i = 0; i < sprites.Count; i++)
        {
            sprites[i].Color = colorable.Color;
        }
    }

    public void Destroy()
    {
    }
}
