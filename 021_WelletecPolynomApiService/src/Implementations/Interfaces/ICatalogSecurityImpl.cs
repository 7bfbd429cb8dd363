using Welletec.Polynom.Api;

namespace Welletec.Polynom.Api.Service.Implementations.Interfaces;

/// <summary>
/// Contract of the served object that wraps an in-process ICatalogSecurity.
/// </summary>
internal interface ICatalogSecurityImpl : IStructureSecurityImpl
{
    Welletec.Polynom.Api.ICatalogSecurity CatalogSecurity { get; }
}
