using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IConceptPropertySource.
/// </summary>
internal interface IConceptPropertySourceImpl : IContractPropertySourceImpl, ISinglePropertyValueOwnerImpl
{
    IConceptPropertySource ConceptPropertySource { get; }
}
