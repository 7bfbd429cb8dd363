using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IColorPropertyDefinition.
/// </summary>
internal interface IColorPropertyDefinitionImpl : IPropertyDefinitionImpl, IBaseGroupMemberImpl, IPropertyQualifierImpl
{
    IColorPropertyDefinition ColorPropertyDefinition { get; }
}
