/// <summary>
/// How many hits a piece takes before it is cleared.
/// </summary>
public class Health : ECS.Component
{
    public int Hitpoints { get; set; }
}
