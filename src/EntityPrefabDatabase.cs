using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefab that draws each kind of piece.
/// </summary>
public class EntityPrefabDatabase : ScriptableObject
{
    public List<Entry> entries = new List<Entry>();

    public GameObject GetPrefab(EntityType type)
    {
        return entries.Find((e) => e.type == type).prefab;
    }

    /// <summary>
    /// One kind and its prefab.
    /// </summary>
    [Serializable]
    public class Entry
    {
        public EntityType type;
        public GameObject prefab;
    }
}
