/*
 * Animates merged pieces flying into the piece that absorbed them, and plays one merge sound for
 * any frame in which merges happened. Each PieceMerger's EntityMerged event starts an AnimatePiece
 * fiber on a shared manual runner that Step advances. The event also sets flags that Step reads
 * and clears after it picks which sound to play.
 */
using ECS;
using Fibers;
using UnityEngine;

public class PieceCreatorAnimator : MonoBehaviourSystem<PieceCreatorAnimator>
{
    [SerializeField] private AnimationCurve curve;
    [SerializeField] private GameObject outlinePrefab;

    private GameObjectPool pool;
    private FiberRunner fiberRunner;
    
    [SerializeField] private SoundReference mergeSound;
    [SerializeField] private SoundReference mergePowerSound;
    private bool anyMerged;
    private bool anyPowerMerged;

    protected override void SetComponentTypes(ECS.System.ComponentList components)
    {
        components.Add<PieceMerger>();
    }

    protected override void Initialize(World world)
    {
        base.Initialize(world);

        fiberRunner = new FiberRunner(FiberBucket.Manual);
        pool = new GameObjectPool(outlinePrefab, 4);
    }

    protected override void EntityAdded(Entity e)
    {
        e.GetComponent<PieceMerger>().EntityMerged += OnEntityMerged;
    }

    protected override void EntityRemoved(Entity e)
    {
        e.GetComponent<PieceMerger>().EntityMerged -= OnEntityMerged;
        // Terminates every running animation, not only those of the removed merger.
        fiberRunner.Terminate();
    }
    
    private void OnEntityMerged(PieceMerger pieceMerger, Entity entity)
	{
		fiberRunner.Run(AnimatePiece(entity, pieceMerger.Entity));
		anyMerged = true;
		// One merged piece with a Power component is enough to play the power sound that frame.
		anyPowerMerged |= entity.GetComponent<Power>() != null;
	}

    protected override void Step(float dt)
    {
	    fiberRunner.Step();

	    if (anyMerged)
	    {
		    anyMerged = false;
		    if (anyPowerMerged)
		    {
			    mergePowerSound.Play();
		    }
		    else
		    {
			    mergeSound.Play();
		    }
		    anyPowerMerged = false;
	    }
    }

	private System.Collections.IEnumerator AnimatePiece(Entity e, Entity target)
	{
		e.RemoveComponent<Velocity>();
		var renderable = e.GetComponent<Renderable>();
		var transform2D = e.GetComponent<Transform2d>();
		Vector2 startPosition = transform2D.Position;
		Vector2 destPosition = target.GetComponent<Transform2d>().Position;

		var startPos = renderable.Transform.position;
		startPos.z += -10f;
		renderable.Transform.position = startPos;

		GameObject outline = null;

		// Returns the outline to the pool when the fiber ends, whether it finishes or is
		// terminated.
		yield return new Fiber.OnExit(() =>
		{
			if (outline != null)
			{
				pool.Destroy(outline);
			}
		});

		renderable.InFront = true;
		// A 0.3 second tween shaped by curve; LerpUnclamped lets curve values outside 0..1
		// overshoot the start or target. The outline is taken from the pool on the first frame.
		yield return FiberAnimation.Animate(0.3f, curve, (t) =>
		{
			if (outline == null)
			{
				outline = pool.Instantiate();
				outline.transform.SetParent(renderable.Transform);
				outline.transform.localScale = Vector3.one;
				outline.transform.localPosition = Vector3.zero;
				outline.SetLayerRecursively(renderable.GameObject.layer);
			}
			transform2D.Position = Vector2.LerpUnclamped(startPosition, destPosition, t);
			if (renderable.Transform != null)
			{
				var pos2 = renderable.Transform.position;
				pos2.z += -10f;
				renderable.Transform.position = pos2;
			}
		});
	}
}
