using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process IDocumentCatalog.
/// </summary>
internal interface IDocumentCatalogImpl : IMultiCatalogImpl, IBaseCatalogImpl, ICatalogWithSecurityImpl, IPropertyOwnerScopeImpl, IFormulaAppointerImpl, IConceptAppointerImpl
{
    IDocumentCatalog DocumentCatalog { get; }
}
