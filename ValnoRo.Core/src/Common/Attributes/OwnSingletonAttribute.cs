using System;

namespace ValnoRo.Core.Common.Attributes
{
    /// <summary>
    /// Marks a service that keeps a single instance of its own for all its interfaces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class OwnSingletonAttribute : Attribute
    {
    }
}
