/*
 * Declares storage for product kits: existence by id or name, create, read, list all or by web
 * server identifier, update and delete, plus reading and replacing the kit's components.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IProductsKitsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken);

    Task CreateAsync(ProductsKit config, CancellationToken cancellationToken);
    Task<ProductsKit?> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductsKit>> ReadAllAsync(CancellationToken cancellationToken);
    Task<List<ProductsKit>> ReadAllByWebServerIdentifierAsync(string serverIdentifier, CancellationToken cancellationToken);
    Task UpdateAsync(ProductsKit kit, CancellationToken cancellationToken);
    Task DeleteAsync(Guid id, CancellationToken cancellationToken);

    /// <summary>
    /// Item1 holds the web servers, Item2 the databases and Item3 the app servers;
    /// UpdateAllComponentsAsync, by contrast, takes one flat list of Guids rather than three typed
    /// lists.
    /// </summary>
    Task<Tuple<List<ProductWebServer>, List<ProductDatabase>, List<ProductAppServer>>> ReadAllComponentsAsync(Guid id, CancellationToken cancellationToken);
    Task UpdateAllComponentsAsync(Guid id, List<Guid> componentsIds, CancellationToken cancellationToken);
}
