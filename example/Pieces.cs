using UnityEngine;

/// <summary>
/// The piece kinds and the prefab of each: a tinted sprite 100 wide, 200 for the big piece; the
/// custom piece shows a custom icon in goal icons and flights.
/// </summary>
public static class Pieces
{
    public static readonly EntityType Red = new EntityType { Id = "red" };
    public static readonly EntityType Green = new EntityType { Id = "green" };
    public static readonly EntityType Blue = new EntityType { Id = "blue" };
    public static readonly EntityType Big = new EntityType { Id = "big" };
    public static readonly EntityType Custom = new EntityType { Id = "custom" };

    public static EntityPrefabDatabase Database()
    {
        var database = new EntityPrefabDatabase();
        foreach (var type in new[] { Red, Green, Blue, Big, Custom })
        {
            var prefab = Prefab(type.Id, type == Big ? 200 : 100);
            if (type == Custom)
            {
                prefab.AddComponent<CollectGoalCustomIcon>().customIconPrefab = Prefab("customIcon", 100);
            }
            database.entries.Add(new EntityPrefabDatabase.Entry { type = type, prefab = prefab });
        }
        return database;
    }

    private static GameObject Prefab(string name, float size)
    {
        var prefab = Engine.Prefab(name);
        prefab.AddComponent<ColorableVisual>();
        var sprite = Build.Child(prefab, "sprite");
        sprite.AddComponent<UISprite>();
        Build.Element(sprite, size, size);
        return prefab;
    }
}
