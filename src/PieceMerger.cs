using System;

/// <summary>
/// A piece that other pieces merge into.
/// </summary>
public class PieceMerger : ECS.Component
{
    public event Action<PieceMerger, ECS.Entity> EntityMerged;

    /// <summary>
    /// Merges entity into this piece; the game's merge rule decides when.
    /// </summary>
    public void Merge(ECS.Entity entity)
    {
        if (EntityMerged != null)
        {
            EntityMerged(this, entity);
        }
    }
}
