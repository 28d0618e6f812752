/*
 * Tracks board cell positions and, when a cell is added or removed, rebuilds one mesh with a
 * textured quad per cell. Step creates the mesh object on first use and then calls CreateEdge.
 * CreateEdge fills the builder, scales cell coordinates by 100 and uploads the mesh. The builder
 * is cleared before it is filled, not after.
 */
using ECS;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class CellBackgroundMeshSystem : MonoBehaviourSystem<CellBackgroundMeshSystem>
{
    [SerializeField] private Material material;

    private bool isDirty;
    private GameObject meshObject;
    private Mesh mesh;
    private MeshBuilder builder;
    private HashSet<Point> cellPoints;
    private CameraSystem cameraSystem;

    protected override void SetComponentTypes(ECS.System.ComponentList components)
    {
        components.Add<BoardPosition>().Add<Cell>();
    }

    protected override void Initialize(World world)
    {
        builder = new MeshBuilder();
        cellPoints = new HashSet<Point>();
        cameraSystem = world.GetSystem<CameraSystem>();
    }

    protected override void EntityAdded(Entity e)
    {
        isDirty = true;
        cellPoints.Add(e.GetComponent<BoardPosition>().Position);
    }

    protected override void EntityRemoved(Entity e)
    {
        cellPoints.Remove(e.GetComponent<BoardPosition>().Position);
        isDirty = true;
    }

    protected override void Step(float dt)
    {
        if (!isDirty)
        {
            return;
        }
        isDirty = false;

        if (meshObject == null)
        {
            mesh = new Mesh();

            meshObject = new GameObject("_CellBackground");
            var mf = meshObject.AddComponent<MeshFilter>();
            mf.sharedMesh = mesh;
            var mr = meshObject.AddComponent<MeshRenderer>();
            mr.sharedMaterial = material;
            meshObject.transform.parent = transform;
            meshObject.transform.localPosition = Vector3.zero;
            meshObject.SetLayerRecursively(gameObject.layer);
            meshObject.transform.localScale = Vector3.one;
        }

        CreateEdge(Vector2.one * 100f, Vector3.zero, null);
    }

    protected override void Destroy()
    {
        if (meshObject != null)
        {
            if (Application.isPlaying)
            {
                Destroy(meshObject);
            }
            else
            {
                DestroyImmediate(meshObject);
            }
        }
    }

    private void DrawWorldUVQuadAtPosition(Point p, int colorIndex)
    {
        var matTransform = Matrix4x4.TRS(
            new Vector3(p.x, p.y, 0f),
            Quaternion.identity,
            Vector3.one
        );
        // The UV rect picks one of three equal vertical bands of the texture by colorIndex.
        builder.AddQuad(ref matTransform, new Vector2(0.5f, 0.5f), new Rect(0.333333f * colorIndex, 0, 0.333333f, 1), Color.white);
    }

    public void CreateEdge(Vector2 tileSize, Vector3 boardCenter, Mesh tilesBackgroundMesh)
    {
        var matTransform = Matrix4x4.TRS(
            -boardCenter,
            Quaternion.identity,
            new Vector3(tileSize.x, tileSize.y, 1)
        );

        builder.Clear();

        foreach (var p in cellPoints)
        {
            // Gives orthogonally adjacent cells different bands: (0, 0) gives 0, (0, 1) gives 1,
            // (1, 0) gives 2 and (1, 1) gives 0.
            var colorIndex = (p.y + (p.x % 2) * 2) % 3;
            DrawWorldUVQuadAtPosition(p, colorIndex);
        }

        // The -boardCenter offset is applied after the tileSize scale.
        builder.TransformVertices(ref matTransform);

        mesh.Clear();
        builder.ApplyToMesh(mesh);
    }
}
