using UnityEngine;

/// <summary>
/// The colour a piece is drawn with.
/// </summary>
public class Colorable : ECS.Component
{
    public Color Color { get; set; }
}
