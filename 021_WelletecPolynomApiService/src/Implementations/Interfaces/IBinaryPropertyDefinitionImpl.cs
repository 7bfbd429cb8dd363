using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IBinaryPropertyDefinition.
/// </summary>
internal interface IBinaryPropertyDefinitionImpl : IPropertyDefinitionImpl, IBaseGroupMemberImpl, IPropertyQualifierImpl
{
    IBinaryPropertyDefinition BinaryPropertyDefinition { get; }
}
