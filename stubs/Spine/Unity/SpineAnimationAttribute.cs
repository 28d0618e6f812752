// Plain stand-in for the Spine runtime: only the members this project calls.
using System;

namespace Spine.Unity
{
    /// <summary>Marks a string as the name of a Spine animation. It changes nothing here.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class SpineAnimationAttribute : Attribute
    {
    }
}
