using ECS;
using UnityEngine;

/// <summary>
/// One goal in the preview: the goal's piece, drawn by the preview's world, and its amount.
/// </summary>
public class CollectGoalPreviewIcon : MonoBehaviour
{
    [SerializeField] private UILabel amountLabel;

    public void Initialize(World world, CCBLevel.CollectGoal collectGoal, LevelDifficulty difficulty)
    {
        var entity = world.CreateEntity();
        entity.AddComponent<Transform2d>();
        var renderable = entity.AddComponent<Renderable>();
        renderable.PrefabId = collectGoal.type;
        renderable.GameObjectChanged += (r) =>
        {
            r.GameObject.SetLayerRecursively(gameObject.layer);
            r.Transform.SetParent(transform, false);
        };

        amountLabel.text = collectGoal.GetAmount(difficulty).ToString();
    }
}
