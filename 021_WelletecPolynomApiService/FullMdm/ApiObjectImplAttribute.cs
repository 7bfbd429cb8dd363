using System;

namespace Welletec.Polynom.Wrapper.FullMdm
{
    /// <summary>
    /// Marks a server class that carries an API object's members to remote clients.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApiObjectImplAttribute : Attribute
    {
    }
}
