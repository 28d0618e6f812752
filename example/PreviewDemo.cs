using System;
using UnityEngine;

/// <summary>
/// The goal preview shows a level's three goals at each difficulty.
/// </summary>
public static class PreviewDemo
{
    public static void Run()
    {
        var level = Goals();
        foreach (var difficulty in new[] { LevelDifficulty.Normal, LevelDifficulty.Hard })
        {
            var preview = Show(level, difficulty).transform;
            for (int i = 0; i < preview.childCount; i++)
            {
                var icon = preview.GetChild(i);
                Console.WriteLine($"preview {difficulty}: icon {i} at {icon.localPosition} shows {icon.GetChild(1).name}, amount {icon.GetChild(0).GetComponent<UILabel>().text}");
            }
        }
    }

    /// <summary>
    /// A level with red, green and big goals, amounts 10/15, 20/30 and 5/8 (Normal/Hard).
    /// </summary>
    public static CCBLevel Goals()
    {
        var level = new CCBLevel();
        level.collectGoals.Add(new CCBLevel.CollectGoal { type = Pieces.Red, amounts = new[] { 10, 15 } });
        level.collectGoals.Add(new CCBLevel.CollectGoal { type = Pieces.Green, amounts = new[] { 20, 30 } });
        level.collectGoals.Add(new CCBLevel.CollectGoal { type = Pieces.Big, amounts = new[] { 5, 8 } });
        return level;
    }

    /// <summary>
    /// A preview 600 wide with icons 100 wide and a margin of 20, initialized with the level: each icon
    /// holds its amount label (child 0), then its piece (child 1).
    /// </summary>
    public static CollectGoalPreview Show(CCBLevel level, LevelDifficulty difficulty)
    {
        var iconPrefab = Engine.Prefab("icon");
        var label = Build.Child(iconPrefab, "amount", 0, -60).AddComponent<UILabel>();
        Build.Element(iconPrefab, 100, 100);
        Build.Set(iconPrefab.AddComponent<CollectGoalPreviewIcon>(), ("amountLabel", label));

        var gameObject = new GameObject("preview");
        Build.Element(gameObject, 600, 150);
        var preview = Build.Set(gameObject.AddComponent<CollectGoalPreview>(),
            ("database", Pieces.Database()), ("iconPrefab", iconPrefab), ("margin", 20f));
        preview.Initialize(level, difficulty);
        return preview;
    }
}
