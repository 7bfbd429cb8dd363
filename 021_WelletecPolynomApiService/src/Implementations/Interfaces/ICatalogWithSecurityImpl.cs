using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICatalogWithSecurity.
/// </summary>
internal interface ICatalogWithSecurityImpl : IStructureItemWithSecurityImpl
{
    ICatalogWithSecurity CatalogWithSecurity { get; }
}
