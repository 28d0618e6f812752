using System;

namespace TactileModules.Validation
{
    /// <summary>
    /// Marks a serialized field that may be left empty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class OptionalSerializedFieldAttribute : Attribute
    {
    }
}

namespace TactileModules.Particles
{
}
