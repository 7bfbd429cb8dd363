using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDateTimePropertyDefinition.
/// </summary>
internal interface IDateTimePropertyDefinitionImpl : IPropertyDefinitionImpl, IBaseGroupMemberImpl, IPropertyQualifierImpl
{
    IDateTimePropertyDefinition DateTimePropertyDefinition { get; }
}
