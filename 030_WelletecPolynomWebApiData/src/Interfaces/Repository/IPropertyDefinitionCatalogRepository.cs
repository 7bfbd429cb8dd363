/*
 * Reads the property definition catalog, either the one returned by the argument-free GetAsync or
 * one matched by uid.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IPropertyDefinitionCatalogRepository : IRepository<INamedObject>
{
    Task<IPropertyDefinitionCatalog> GetByUidAsync(string uid, CancellationToken cancellationToken = default);
    Task<IPropertyDefinitionCatalog> GetAsync(CancellationToken cancellationToken = default);
}
