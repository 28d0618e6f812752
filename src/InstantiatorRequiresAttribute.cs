using System;

/// <summary>
/// Names the component that an Instantiator field's prefab must hold.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class InstantiatorRequiresAttribute : Attribute
{
    public Type RequiredType { get; private set; }

    public InstantiatorRequiresAttribute(Type requiredType)
    {
        RequiredType = requiredType;
    }
}
