using System;

namespace Welletec.Polynom.Wrapper.Common.UserRuntimeModel
{
    /// <summary>
    /// Tags an assembly with the identifier of the module definition (package) it holds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ModuleDefinitionIdentifierAttribute : Attribute
    {
        public ModuleDefinitionIdentifierAttribute(string id)
        {
            Id = new Guid(id);
        }

        public Guid Id { get; }
    }
}
