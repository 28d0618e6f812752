using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UI rectangle of a given size, centred on its transform.
/// </summary>
public class UIElement : MonoBehaviour
{
    [SerializeField] private Vector2 size;

    private static readonly List<UIFlowLayout> layouts = new List<UIFlowLayout>();

    public Vector2 Size
    {
        get { return size; }
        set { size = value; }
    }

    /// <summary>
    /// Sets the size, then lays out every UIFlowLayout beneath.
    /// </summary>
    public void SetSizeAndDoLayout(Vector2 size)
    {
        Size = size;
        GetComponentsInChildren(layouts);
        for (int i = 0; i < layouts.Count; i++)
        {
            layouts[i].DoLayout();
        }
    }
}
