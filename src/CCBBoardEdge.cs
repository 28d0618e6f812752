/*
 * Keeps a set of board cell positions in step with entities that carry BoardPosition and Cell, and
 * rebuilds one border mesh from that set whenever a cell or an inspector setting changes. Step
 * creates the child mesh object on first use and then calls CreateEdge. CreateEdge clears the
 * shared MeshBuilder and has BuildEdgeAtPosition emit the four sides of every cell through
 * DrawEdge. It then scales and offsets the result and uploads it. A side gets geometry only where
 * no cell lies beyond it, so only the outline of the board is drawn.
 */
using System.Collections.Generic;
using ECS;
using UnityEngine;

public class CCBBoardEdge : MonoBehaviourSystem<CCBBoardEdge>
{
    [SerializeField] private Material material;
    [SerializeField] private float edgeSize = 0.1f;
    [SerializeField] private int subDivisions = 10;
    [SerializeField] private float maxRandomWidth = 0.02f;
    [SerializeField] private float globalOffset = 0f;
    [SerializeField] private float transformOffsetY = 0f;

    private bool isDirty;
    private GameObject meshObject;
    private Mesh mesh;
    private MeshBuilder builder;
    private Vector2 tileSize;
    private HashSet<Point> cellPoints;

    /// <summary>
    /// Copies of the inspector values from the last rebuild, which Step compares against so that
    /// edits made at runtime cause a rebuild. They start at zero, so any non-zero setting also
    /// marks the first Step dirty.
    /// </summary>
    private float prevEdgeSize;
    private int prevSubDivisions;
    private float prevMaxRandomWidth;
    private float prevGlobalOffset;

    /// <summary>
    /// The eight neighbour offsets go in clockwise order from right. An index plus or minus one is
    /// therefore a diagonal, and plus or minus two is the next side, which DrawEdge relies on.
    /// </summary>
    private static Point[] directions = new[]
    {
        new Point(1,  0), // 0 (Right)
        new Point(1, -1), // 1
        new Point(0, -1), // 2 (Down)
        new Point(-1,-1), // 3
        new Point(-1, 0), // 4 (Left)
        new Point(-1, 1), // 5
        new Point(0,  1), // 6 (Up)
        new Point(1,  1), // 7
    };

    private static float cornerSize = 0.25f;

    private static Vector4[] directionTextureCoords = new[]
    {
	    new Vector4(1f - cornerSize, cornerSize, 1, 1f - cornerSize),  // 0 (Right)
	    new Vector4(1f - cornerSize, cornerSize, 1, cornerSize),  // 1
	    new Vector4(cornerSize, 0, 1f - cornerSize*2f, cornerSize),  // 2 (Down)
	    new Vector4(0, 0, cornerSize, cornerSize),  // 3
	    new Vector4(0, cornerSize, cornerSize, 1f - cornerSize*2f),  // 4 (Left)
	    new Vector4(0, 1f - cornerSize, cornerSize, cornerSize),  // 5
	    new Vector4(cornerSize, 1f - cornerSize, 1f - cornerSize*2f, cornerSize),  // 6 (Up)
	    new Vector4(1f - cornerSize, 1f - cornerSize, cornerSize, cornerSize)
	};
	
	protected override void SetComponentTypes(ECS.System.ComponentList components)
	{
		components.Add<BoardPosition>().Add<Cell>();
	}

	protected override void Initialize(World world)
	{
		builder = new MeshBuilder();
		cellPoints = new HashSet<Point>();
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
		if (edgeSize != prevEdgeSize)
		{
			prevEdgeSize = edgeSize;
			isDirty = true;
		}
		if (subDivisions != prevSubDivisions)
		{
			prevSubDivisions = subDivisions;
			isDirty = true;
		}
		if (maxRandomWidth != prevMaxRandomWidth)
		{
			prevMaxRandomWidth = maxRandomWidth;
			isDirty = true;
		}

		if (globalOffset != prevGlobalOffset)
		{
			prevGlobalOffset = globalOffset;
			isDirty = true;
		}

		if (!isDirty)
		{
			return;
		}
		isDirty = false;

		if (meshObject == null)
		{
			mesh = new Mesh();

			meshObject = new GameObject("_BoardMesh");
			var mf = meshObject.AddComponent<MeshFilter>();
			mf.sharedMesh = mesh;
			var mr = meshObject.AddComponent<MeshRenderer>();
			mr.sharedMaterial = material;
			meshObject.transform.parent = transform;
			meshObject.transform.localPosition = new Vector3(0, transformOffsetY, 0);
			meshObject.SetLayerRecursively(gameObject.layer);
            meshObject.transform.localScale = Vector3.one;
		}

		// Cells are laid out 100 units apart, and globalOffset on y is subtracted from every
		// vertex after that scaling.
		CreateEdge(Vector2.one * 100f, new Vector3(0f, globalOffset, 0f));
	}

	protected override void Destroy()
	{
		if (meshObject != null)
		{
			// Destroy cannot be used outside play mode, so the editor path uses DestroyImmediate.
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

	private bool IsTileAtPosition(Point p)
	{
		return cellPoints.Contains(p);
	}

	private bool IsTileAtDirection(Point position, int direction)
	{
		return IsTileAtPosition(GetPositionFromDirection(position, direction));
	}

	/// <summary>
	/// Wraps the index into 0..7 before the lookup, so callers may pass direction - 1 or direction
	/// + 2 freely. For example, -1 becomes 7, giving offset (1, 1), and 8 becomes 0.
	/// </summary>
	private Point GetPositionFromDirection(Point position, int direction)
	{
		while (direction < 0)
		{
			direction += directions.Length;
		}
		direction %= directions.Length;
		return new Point(position.x + directions[direction].x, position.y + directions[direction].y);
	}

	/// <summary>
	/// Adds the side of cell p that faces direction 0, 2, 4 or 6, or nothing when a cell lies that
	/// way. The strip is laid out as a right-hand side and rotated into place, and its ends depend
	/// on the diagonal and side neighbours.
	/// </summary>
	private void DrawEdge(Point p, int direction)
	{
		if (IsTileAtDirection(p, direction))
		{
			return;
		}

		// direction 4 // left
		// direction 2 // bottom
		// direction 0 // right
		// direction 6 // top
		int quadrant = direction / 2;

		var matrix = Matrix4x4.TRS(
			new Vector3(p.x, p.y, 0),
			Quaternion.Euler(0f, 0f, quadrant * -90f),
			Vector3.one
		);
		// Shifts half a cell along local x, so the strip starts on the cell's border and grows
		// outward by edgeSize.
		matrix *= Matrix4x4.TRS(new Vector3(0.5f, 0, 0), Quaternion.identity, Vector3.one);

		var matrix2 = Matrix4x4.TRS(
			new Vector3(0.5f, 0.5f, 0),
			Quaternion.Euler(0f, 0f, quadrant * -90f),
			Vector3.one
		);

		var hasNeighbourDirectionClockwise = IsTileAtDirection(p, direction - 1);
		var hasNeighbourDirectionCounterClockwise = IsTileAtDirection(p, direction + 1);

		// A cell on a diagonal pulls that end of the strip back by edgeSize. For example, with
		// direction 0 and a cell at (1, 1), the strip starts at 0.5 - edgeSize instead of 0.5.
		float cornerStart = 0;
		float cornerEnd = 0;
		if (hasNeighbourDirectionClockwise)
		{
			cornerEnd -= edgeSize;
		}
		if (hasNeighbourDirectionCounterClockwise)
		{
			cornerStart += edgeSize;
		}

		// A corner square is needed when the diagonal is filled or the side next to it is empty.
		// When that side has a cell but the diagonal does not, the neighbour's own strip continues
		// the line. drawCorner2 only sets the texture range e2.
		var drawCorner1 = hasNeighbourDirectionClockwise || !IsTileAtDirection(p, direction - 2);
		var drawCorner2 = hasNeighbourDirectionCounterClockwise || !IsTileAtDirection(p, direction + 2);

		var startVertexCount = builder.vertices.Count;
		var s = 0.5f + cornerEnd;
		var e = -0.5f + cornerStart;
		// With a corner, v spans the middle band from 0.5 - cornerSize to -0.5 + cornerSize before
		// matrix2. Without one, s2 and e2 are both 0 and every row samples one texture line.
		var s2 = drawCorner1 ? (0.5f - cornerSize) : 0;
		var e2 = drawCorner2 ? (-0.5f + cornerSize) : 0;
		for (int i = 0; i <= subDivisions; i++)
		{
			var pos = 1f / subDivisions * i;
			var x = Mathf.Lerp(s, e, pos);
			var x2 = Mathf.Lerp(s2, e2, pos);
			// The first and last rows get no random jitter, so the strip ends meet corners and
			// neighbouring strips exactly.
			var randomWidthAtCorner = i == 0 || i == subDivisions ? 0 : maxRandomWidth * UnityEngine.Random.value;
			var randomWidthAtCorner2 = i == 0 || i == subDivisions ? 0 : maxRandomWidth * UnityEngine.Random.value;
			
			// Only the bottom and top strips take globalOffset: it moves the outer edge of the
			// bottom strip outward and the top strip's outer edge inward by the same amount, in
			// cell units.
			if (direction == 2)
			{
				randomWidthAtCorner += globalOffset;
			}
			else if (direction == 6)
			{
				randomWidthAtCorner -= globalOffset;
			}
			
			builder.vertices.Add(matrix.MultiplyPoint3x4(new Vector3(-randomWidthAtCorner2, x, 0)));
			builder.vertices.Add(matrix.MultiplyPoint3x4(new Vector3(edgeSize + randomWidthAtCorner, x, 0)));

			builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(0.5f - cornerSize + 0.005f, x2, 0)));
			builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(0.5f, x2, 0)));

			builder.colors.Add(Color.white);
			builder.colors.Add(Color.white);
		}

		// Each row holds an inner and an outer vertex, so rows i and i + 1 form a quad made of two
		// triangles. For example, 10 subdivisions give 22 vertices and 20 triangles.
		for (int i = 0; i < subDivisions; i++)
		{
			var i0 = startVertexCount + i * 2;

			builder.triangles.Add(i0);
			builder.triangles.Add(i0 + 1);
			builder.triangles.Add(i0 + 3);

			builder.triangles.Add(i0);
			builder.triangles.Add(i0 + 3);
			builder.triangles.Add(i0 + 2);
		}

		// The corner square sits beyond the strip's +y end in unrotated space. It lies outside the
		// cell when that end was not pulled back, and inside the last edgeSize of the side when it
		// was. Its UVs come from a different texture patch for each of the two cases.
		if (drawCorner1)
		{
			var startCornerVertexCount = builder.vertices.Count;
			builder.vertices.Add(matrix.MultiplyPoint3x4(new Vector3(0, 0.5f + cornerEnd, 0)));
			builder.vertices.Add(matrix.MultiplyPoint3x4(new Vector3(0, 0.5f + cornerEnd + edgeSize, 0)));
			builder.vertices.Add(matrix.MultiplyPoint3x4(new Vector3(edgeSize, 0.5f + cornerEnd + edgeSize, 0)));
			builder.vertices.Add(matrix.MultiplyPoint3x4(new Vector3(edgeSize, 0.5f + cornerEnd, 0)));

			builder.triangles.Add(startCornerVertexCount);
			builder.triangles.Add(startCornerVertexCount + 1);
			builder.triangles.Add(startCornerVertexCount + 2);

			builder.triangles.Add(startCornerVertexCount);
			builder.triangles.Add(startCornerVertexCount + 2);
			builder.triangles.Add(startCornerVertexCount + 3);

            if (hasNeighbourDirectionClockwise)
            {
                builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(-0.5f + cornerSize, 0.5f - cornerSize * 2f, 0)));
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(-0.5f + cornerSize, 0.5f - cornerSize, 0)));
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(-0.5f + cornerSize * 2f, 0.5f - cornerSize, 0)));
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(-0.5f + cornerSize * 2f, 0.5f - cornerSize * 2f, 0)));
            }
            else
            {
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(0.5f - cornerSize, 0.5f - cornerSize, 0)));
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(0.5f - cornerSize, 0.5f, 0)));
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(0.5f, 0.5f, 0)));
	            builder.uvs.Add(matrix2.MultiplyPoint3x4(new Vector3(0.5f, 0.5f - cornerSize, 0)));
            }

			builder.colors.Add(Color.white);
			builder.colors.Add(Color.white);
			builder.colors.Add(Color.white);
			builder.colors.Add(Color.white);
		}
	}

	private void BuildEdgeAtPosition(Point position)
	{
		for (int i = 0; i < 4; ++i)
		{
			DrawEdge(position, i * 2);
		}
	}

	/// <summary>
	/// Rebuilds the whole mesh from cellPoints. The matrix scales before it translates, so cell (2,
	/// 3) with tileSize 100 and boardCenter (0, 0.5, 0) ends up at (200, 299.5).
	/// </summary>
	public void CreateEdge(Vector2 tileSize, Vector3 boardCenter)
	{
		builder.Clear();

		this.tileSize = tileSize;

		foreach (var p in cellPoints)
		{
			BuildEdgeAtPosition(p);
		}

		var matTransform = Matrix4x4.TRS(
			-boardCenter,
			Quaternion.identity,
			new Vector3(this.tileSize.x, this.tileSize.y, 1)
		);
		builder.TransformVertices(ref matTransform);

		mesh.Clear();
		builder.ApplyToMesh(mesh);
		builder.Clear();
	}
}
