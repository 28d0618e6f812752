/*
 * Builds one World with the level's systems as components on a single GameObject, each configured
 * by field name through Build.Set before it is added. RenderSystem is created directly on the
 * World, and the others go through Add. Cells and pieces are entities assembled from components.
 * Frames advances the engine and then the World by a fixed step.
 */
using ECS;
using UnityEngine;

/// <summary>
/// The level scene built in code: one World with the level's systems on one GameObject, and the
/// cells, pieces and goals that the level creates.
/// </summary>
public class Level
{
    /// <summary>
    /// Each frame advances 0.1 s, so ten frames make one second.
    /// </summary>
    public const float FrameTime = 0.1f;

    public readonly World World = new World();
    public readonly GameObject GameObject = new GameObject("Level");
    public readonly LevelSimulation Simulation = new LevelSimulation();
    public readonly RenderSystem Render;
    public readonly CCBBoardEdge BoardEdge;
    public readonly CellBackgroundMeshSystem CellBackground;
    public readonly CollectGoalCreator Creator;
    public readonly MatchHintSystem MatchHint;
    public readonly PieceCreatorAnimator PieceCreator;
    /// <summary>
    /// Kept as fields so PiecesDemo can check which of the two sounds is playing.
    /// </summary>
    public readonly SoundReference MergeSound = Build.Sound("merge", 0.5f);
    public readonly SoundReference MergePowerSound = Build.Sound("mergePower", 0.5f);
    public readonly GameObject Outline = Engine.Prefab("outline");

    public Level()
    {
        Render = World.CreateSystem<RenderSystem>();
        // The piece prefab database is attached right after the system is created.
        Render.Database = Pieces.Database();
        Add<CameraSystem>();
        BoardEdge = Add<CCBBoardEdge>(("material", new Material()));
        CellBackground = Add<CellBackgroundMeshSystem>(("material", new Material()));
        Creator = Add<CollectGoalCreator>(
            ("createArea", Build.Element(Build.Child(GameObject, "createArea", 0, 800), 600, 200)),
            ("exitArea", Build.Element(Build.Child(GameObject, "exitArea", 0, 1500), 600, 200)),
            ("characterDatabase", Characters.Database()));
        MatchHint = Add<MatchHintSystem>(
            ("delayMin", 1f), ("delayMax", 2f), ("blinkDuration", 0.4f), ("blinkCount", 2),
            ("sourceColor", Color.white), ("destColor", new Color(1, 1, 0, 1)));
        // The hint is always enabled and is linked to Simulation, whose IsRunning PiecesDemo
        // switches on.
        MatchHint.EnabledFunction = () => true;
        MatchHint.SetSimulation(Simulation);
        PieceCreator = Add<PieceCreatorAnimator>(
            ("curve", Build.Curve(0, 1)), ("outlinePrefab", Outline),
            ("mergeSound", MergeSound), ("mergePowerSound", MergePowerSound));
    }

    private T Add<T>(params (string name, object value)[] fields) where T : MonoBehaviourSystem<T>, new()
    {
        // Fields are set before World.AddSystem, so they are already in place when the system is
        // registered.
        return World.AddSystem(Build.Set(GameObject.AddComponent<T>(), fields));
    }

    public Entity AddCell(int x, int y)
    {
        var cell = World.CreateEntity();
        cell.AddComponent<BoardPosition>().Position = new Point(x, y);
        cell.AddComponent<Cell>();
        return cell;
    }

    /// <summary>
    /// A piece at a cell (100 units a cell), with the match group that the game's matching would
    /// give it.
    /// </summary>
    public Entity AddPiece(EntityType type, int x, int y, Color color, int matchGroup = 0, int groupSize = 1)
    {
        var piece = World.CreateEntity();
        piece.AddComponent<Identifiable>().Id = type;
        // 100 units per cell, so cell (2,5) sits at (200,500).
        piece.AddComponent<Transform2d>().Position = new Vector2(x * 100, y * 100);
        piece.AddComponent<Colorable>().Color = color;
        var matchable = piece.AddComponent<Matchable>();
        matchable.MatchGroup = matchGroup;
        matchable.GroupSize = groupSize;
        // Fixed at 3 for every piece.
        matchable.MinToTriggerAttack = 3;
        piece.AddComponent<CellElement>();
        piece.AddComponent<Renderable>().PrefabId = type;
        return piece;
    }

    /// <summary>
    /// Runs frames as the engine would: the frame (Time, Update), then the level's World.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The engine frame runs before World.Update in each step.
            Engine.Frame(FrameTime);
            World.Update(FrameTime);
        }
    }
}
