using UnityEngine;

/// <summary>
/// The kind of a piece. There is one object per kind, so kinds compare by reference.
/// </summary>
public class EntityType : ScriptableObject
{
    public string Id;
}
