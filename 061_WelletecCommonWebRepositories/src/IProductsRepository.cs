/*
 * Declares access to products and to their three kinds of components: web servers, databases and
 * app servers. Products can only be checked, read and updated here, while each component kind has
 * its own exists, create, read, list-by-product, update and delete methods. Components belong to a
 * product through the productId taken by their listing and by-name existence methods.
 */
using Welletec.Common.Web.Repositories.DataModels;

namespace Welletec.Common.Web.Repositories;

public interface IProductsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken);

    Task<Product?> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Product>> ReadAllAsync(CancellationToken cancellationToken);
    Task UpdateAsync(Product product, CancellationToken cancellationToken);

    /// <summary>
    /// Each tuple pairs a component Guid with two bool flags; the signature does not name the
    /// flags, so read an implementation before relying on Item2 or Item3.
    /// </summary>
    Task<List<Tuple<Guid, bool, bool>>> ReadAllComponentsStatesAsync(Guid id, CancellationToken cancellationToken);

        
    Task<bool> ExistsWebServerAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// This overload checks a name within one product, while the Guid-only overload checks by id;
    /// the next method checks a string identifier with no product scope, the same kind of value
    /// IProductsKitsRepository.ReadAllByWebServerIdentifierAsync takes.
    /// </summary>
    Task<bool> ExistsWebServerAsync(Guid productId, string name, CancellationToken cancellationToken);
    Task<bool> ExistsWebServerWithIdentifierAsync(string identifier, CancellationToken cancellationToken);

    Task CreateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken);
    Task<ProductWebServer?> ReadWebServerAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductWebServer>> ReadAllWebServersByProductIdAsync(Guid productId, CancellationToken cancellationToken);
    Task UpdateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken);
    Task DeleteWebServerAsync(Guid id, CancellationToken cancellationToken);

    Task<bool> ExistsDatabaseAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// Mirrors the web server checks: by id alone or by name within one product.
    /// </summary>
    Task<bool> ExistsDatabaseAsync(Guid productId, string name, CancellationToken cancellationToken);

    Task CreateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken);
    Task<ProductDatabase?> ReadDatabaseAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductDatabase>> ReadAllDatabasesByProductIdAsync(Guid productId, CancellationToken cancellationToken);
    Task UpdateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken);
    Task DeleteDatabaseAsync(Guid id, CancellationToken cancellationToken);

    Task<bool> ExistsAppServerAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// Mirrors the database checks: by id alone or by name within one product.
    /// </summary>
    Task<bool> ExistsAppServerAsync(Guid productId, string name, CancellationToken cancellationToken);

    Task CreateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken);
    Task<ProductAppServer?> ReadAppServerAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductAppServer>> ReadAllAppServersByProductIdAsync(Guid productId, CancellationToken cancellationToken);
    Task UpdateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken);
    Task DeleteAppServerAsync(Guid id, CancellationToken cancellationToken);
}
