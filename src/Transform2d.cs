using UnityEngine;

/// <summary>
/// An entity's position on the board plane.
/// </summary>
public class Transform2d : ECS.Component
{
    public Vector2 Position { get; set; }
}
