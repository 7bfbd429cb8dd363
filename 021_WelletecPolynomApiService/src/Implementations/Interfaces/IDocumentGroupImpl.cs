using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDocumentGroup.
/// </summary>
internal interface IDocumentGroupImpl : IMultiGroupImpl, IAbleToHaveClassIdImpl, IAbleToHaveIconImpl, IDocumentGroupOwnerImpl, IPropertyOwnerScopeImpl, IStructureItemImpl
{
    IDocumentGroup DocumentGroup { get; }
}
