using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICatalog.
/// </summary>
internal interface ICatalogImpl : IMultiCatalogImpl, IBaseCatalogImpl, ICatalogWithSecurityImpl, IFormulaAppointerImpl, IConceptAppointerImpl, IPropertyOwnerScopeImpl
{
    Welletec.Polynom.Api.ICatalog Catalog { get; }
}
