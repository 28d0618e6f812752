/*
 * Builds a small preview of a level's collect goals. It creates its own World with a RenderSystem
 * and one icon per goal, then lays the icons out in a row. It runs one world update so the render
 * system spawns the goal prefabs.
 */
using UnityEngine;
using System.Collections.Generic;
using ECS;

public class CollectGoalPreview : MonoBehaviour
{
    [SerializeField] private EntityPrefabDatabase database;
    [SerializeField] private GameObject iconPrefab;
    [SerializeField] private float margin;

    private World world;
    private List<CollectGoalPreviewIcon> icons;

    public void Initialize(CCBLevel level, LevelDifficulty difficulty)
    {
        icons = new List<CollectGoalPreviewIcon>();

        world = new World();
        var renderSystem = world.CreateSystem<RenderSystem>();
        renderSystem.Database = database;

        for (int i = 0; i < level.collectGoals.Count; i++)
        {
            CreateEntityFromCollectGoal(level.collectGoals[i], difficulty);
        }

        AlignIcons();

        // Render to spawn the prefab entities
        world.Update(0.0f);
    }

    public void CreateEntityFromCollectGoal(CCBLevel.CollectGoal collectGoal, LevelDifficulty difficulty)
    {
        var iconGO = GameObject.Instantiate(iconPrefab);
        iconGO.SetLayerRecursively(this.gameObject.layer);
        iconGO.transform.SetParent(this.transform, false);
        iconGO.transform.localScale = Vector3.one;
               
        var icon = iconGO.GetComponent<CollectGoalPreviewIcon>();
        icons.Add(icon);

        icon.Initialize(world, collectGoal, difficulty);
    }

    /// <summary>
    /// Each icon gets an equal share of the total width plus margins, and the row is centred on
    /// zero. For example, three icons 100 wide with margin 20 give a total of 360, slots of 120,
    /// and x positions -120, 0 and 120.
    /// </summary>
    private void AlignIcons()
    {
        Vector2 availableSize = this.GetComponent<UIElement>().Size;

        float totalWidth = 0.0f;
        for (int i = 0; i < icons.Count; i++)
        {
            totalWidth += icons[i].GetComponent<UIElement>().Size.x + margin;
        }
        float totalSegment = totalWidth / icons.Count;

        for (int i = 0; i < icons.Count; i++)
        {
            icons[i].transform.localPosition = new Vector3(-totalWidth * 0.5f + totalSegment * i + totalSegment * 0.5f, 0.0f, 0.0f);
        }
    }
}
