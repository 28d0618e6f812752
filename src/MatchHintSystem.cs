/*
 * Shows an idle hint by blinking the sprites of one matchable group while the level simulation is
 * not running. SetSimulation subscribes to the simulation's running flag. When the flag goes
 * false, it starts the Logic coroutine on a manual fiber, and it terminates that fiber when the
 * flag goes true. Step advances the fiber only while EnabledFunction returns true. Logic repeats
 * forever: it waits a random delay, picks a group, blinks its sprites and restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ECS;
using Fibers;
using UnityEngine;
using Random = UnityEngine.Random;

public class MatchHintSystem : MonoBehaviourSystem<MatchHintSystem>
{
	public float delayMin;
	public float delayMax;
	public float blinkDuration;
	public int blinkCount;
	public Color sourceColor;
	public Color destColor;

	private Fiber animFiber;

	private LevelSimulation levelSimulation;

	private List<Entity> entitesInMatch;
	private List<UISprite> getComponentSpriteCache;
	
	private List<UISprite> spritesFound;
	private List<Color> originalSpriteColors;

	public Func<bool> EnabledFunction { get; set; }

	protected override void SetComponentTypes(ECS.System.ComponentList components)
	{
		components.Add<CellElement>().Add<Matchable>().Add<Renderable>();
	}

	protected override void Initialize(World world)
	{
		animFiber = new Fiber(FiberBucket.Manual);
		entitesInMatch = new List<Entity>();
		getComponentSpriteCache = new List<UISprite>();
		spritesFound = new List<UISprite>();
		originalSpriteColors = new List<Color>();
	}

	public void SetSimulation(LevelSimulation levelSimulation)
	{
		this.levelSimulation = levelSimulation;
		this.levelSimulation.IsRunningChanged += LevelSimulationOnIsRunningChanged;
		// Called once right away so that the fiber matches the simulation's current state.
		LevelSimulationOnIsRunningChanged();
	}

	protected override void Destroy()
	{
		levelSimulation.IsRunningChanged -= LevelSimulationOnIsRunningChanged;
		animFiber.Terminate();
	}

	/// <summary>
	/// EnabledFunction must be assigned before the first Step, since it is called without a null
	/// check.
	/// </summary>
	protected override void Step(float dt)
	{
		if (EnabledFunction())
		{
			animFiber.Step();
		}
	}

	private void LevelSimulationOnIsRunningChanged()
	{
		if (levelSimulation.IsRunning)
		{
			animFiber.Terminate();
		}
		else
		{
			animFiber.Start(Logic());
		}
	}

	private IEnumerator Logic()
	{
		while (true)
		{
			yield return FiberHelper.Wait(Random.Range(delayMin, delayMax));
			// Shuffling first lets the chosen group vary between hints when several qualify; the
			// first entity whose group is large enough decides the group.
			Entities.Shuffle();
			var groupIdFound = -1;
			for (int i = 0; i < Entities.Count; i++)
			{
				var e = Entities[i];
				var matchable = e.GetComponent<Matchable>();
				if (matchable.GroupSize >= matchable.MinToTriggerAttack)
				{
					groupIdFound = matchable.MatchGroup;
					break;
				}
			}
			
			entitesInMatch.Clear();
			for (int i = 0; i < Entities.Count; i++)
			{
				var e = Entities[i];
				var matchable = e.GetComponent<Matchable>();
				if (matchable.MatchGroup == groupIdFound)
				{
					entitesInMatch.Add(e);
				}
			}

			if (entitesInMatch.Count > 0)
			{
				spritesFound.Clear();
				for (int i = 0; i < entitesInMatch.Count; i++)
				{
					var e = entitesInMatch[i];
					var renderable = e.GetComponent<Renderable>();
					getComponentSpriteCache.Clear();
					renderable.GameObject.GetComponentsInChildren(getComponentSpriteCache);
					spritesFound.AddRange(getComponentSpriteCache);
				}

				originalSpriteColors.Clear();
				for (int i = 0; i < spritesFound.Count; i++)
				{
					originalSpriteColors.Add(spritesFound[i].Color);
				}

				// Restores material index and colour. It is registered as the fiber's exit handler
				// so sprites also recover if the fiber is terminated mid-blink, and it is called
				// directly after the last blink.
				Fiber.OnExitHandler resetSprites = () =>
				{
					for (int i = 0; i < spritesFound.Count; i++)
					{
						spritesFound[i].materialIndex = 0;
						spritesFound[i].Color = originalSpriteColors[i];
					}
				};

				yield return new Fiber.OnExit(resetSprites);
				
				for (int i = 0; i < spritesFound.Count; i++)
				{
					spritesFound[i].materialIndex = 3;
				}
				
				for (int blinkNo = 0; blinkNo < blinkCount; blinkNo++)
				{
					float time = 0;
					while (true)
					{
						// sin(pi * t) rises from 0 to 1 at mid-blink and falls back to 0, so each
						// blink goes from sourceColor to destColor and back. The colour for t = 1
						// is set before the loop breaks.
						float normalizedTime = Mathf.Clamp01(time / blinkDuration);

						for (int i = 0; i < spritesFound.Count; i++)
						{
							spritesFound[i].Color = Color.Lerp(sourceColor, destColor, Mathf.Sin(Mathf.PI * normalizedTime));
						}

						if (time > blinkDuration)
						{
							break;
						}
						// Uses Time.deltaTime, not dt, so the blink follows Unity's frame time.
						time += Time.deltaTime;
						yield return null;
					}
				}

				resetSprites();

				yield return new Fiber.OnExit(() => { });
			}
		}
	}
}
