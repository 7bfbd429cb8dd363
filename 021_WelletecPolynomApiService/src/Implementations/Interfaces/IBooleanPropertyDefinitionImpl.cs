using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBooleanPropertyDefinition.
/// </summary>
internal interface IBooleanPropertyDefinitionImpl : IPropertyDefinitionImpl, IBaseGroupMemberImpl, IPropertyQualifierImpl
{
    IBooleanPropertyDefinition BooleanPropertyDefinition { get; }
}
