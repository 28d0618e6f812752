// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// Holds the mesh that its GameObject shows.
    /// </summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }
}
