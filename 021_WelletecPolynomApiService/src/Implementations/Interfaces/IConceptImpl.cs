using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IConcept.
/// </summary>
internal interface IConceptImpl : IContractImpl, IAbsoluteCodeableApiObjectImpl, ILinkScopeImpl, IPropertyOwnerScopeImpl, IDeleteableApiObjectImpl
{
    IConcept Concept { get; }
}
