using ECS;

/// <summary>
/// The board camera's system. Other systems only look it up.
/// </summary>
public class CameraSystem : MonoBehaviourSystem<CameraSystem>
{
}
