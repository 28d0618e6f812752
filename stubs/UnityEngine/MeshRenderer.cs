// Plain stand-in for the Unity engine (UnityEngine): only the members this project calls.
namespace UnityEngine
{
    /// <summary>
    /// Draws the mesh of its MeshFilter with a material.
    /// </summary>
    public class MeshRenderer : Component
    {
        public Material sharedMaterial { get; set; }
    }
}
