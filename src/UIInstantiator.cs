/// <summary>
/// An Instantiator for UI prefabs.
/// </summary>
public class UIInstantiator : Instantiator
{
}
