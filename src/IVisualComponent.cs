/// <summary>
/// A part of a rendered object that is told when the object is made for an entity and destroyed.
/// </summary>
public interface IVisualComponent
{
    void Create(ECS.Entity entity);
    void Destroy();
}
