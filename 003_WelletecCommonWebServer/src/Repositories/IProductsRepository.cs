/*
 * Declares asynchronous storage for products and their three component kinds: web servers,
 * databases and app servers. Products can be checked, read, listed and updated, but this contract
 * has no create or delete for them. Each component kind gets the full set of exists, create, read,
 * list by product, update and delete. A component is addressed by its own Guid, and components are
 * listed or name-checked under a product Guid.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface IProductsRepository
{
    Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken);
    Task<Product> ReadAsync(Guid id, CancellationToken cancellationToken);
    Task<List<Product>> ReadAllAsync(CancellationToken cancellationToken);
    Task UpdateAsync(Product product, CancellationToken cancellationToken);
    /// <summary>
    /// Each entry pairs a Guid with two bool flags, so callers read the flags by position as Item2
    /// and Item3.
    /// </summary>
    Task<List<Tuple<Guid, bool, bool>>> ReadAllComponentsStatesAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsWebServerAsync(Guid id, CancellationToken cancellationToken);
    /// <summary>
    /// This overload checks by product id plus name rather than by component id, and the same
    /// pattern repeats for databases and app servers.
    /// </summary>
    Task<bool> ExistsWebServerAsync(Guid productId, string name, CancellationToken cancellationToken);
    /// <summary>
    /// Among the three component kinds in this interface, web servers alone have an identifier
    /// lookup; ProductsKits.ReadAllByWebServerIdentifierAsync also takes a string identifier.
    /// </summary>
    Task<bool> ExistsWebServerWithIdentifierAsync(string identifier, CancellationToken cancellationToken);
    Task CreateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken);
    Task<ProductWebServer> ReadWebServerAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductWebServer>> ReadAllWebServersByProductIdAsync(Guid productId, CancellationToken cancellationToken);
    Task UpdateWebServerAsync(ProductWebServer server, CancellationToken cancellationToken);
    Task DeleteWebServerAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsDatabaseAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsDatabaseAsync(Guid productId, string name, CancellationToken cancellationToken);
    Task CreateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken);
    Task<ProductDatabase> ReadDatabaseAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductDatabase>> ReadAllDatabasesByProductIdAsync(Guid productId, CancellationToken cancellationToken);
    Task UpdateDatabaseAsync(ProductDatabase database, CancellationToken cancellationToken);
    Task DeleteDatabaseAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsAppServerAsync(Guid id, CancellationToken cancellationToken);
    Task<bool> ExistsAppServerAsync(Guid productId, string name, CancellationToken cancellationToken);
    Task CreateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken);
    Task<ProductAppServer> ReadAppServerAsync(Guid id, CancellationToken cancellationToken);
    Task<List<ProductAppServer>> ReadAllAppServersByProductIdAsync(Guid productId, CancellationToken cancellationToken);
    Task UpdateAppServerAsync(ProductAppServer server, CancellationToken cancellationToken);
    Task DeleteAppServerAsync(Guid id, CancellationToken cancellationToken);
}
