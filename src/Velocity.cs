/// <summary>
/// Marks a piece that carries its own motion.
/// </summary>
public class Velocity : ECS.Component
{
}
