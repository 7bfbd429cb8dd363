/*
 * Declares asynchronous storage for products kits keyed by Guid: existence by id or name, create,
 * read one, read all, read by web server identifier, update and delete, plus reading and replacing
 * the components attached to a kit. Every method takes a CancellationToken.
 */
using Welletec.Common.Web.Server.Repositories.DataModels;

namespace Welletec.Common.Web.Server.Repositories;

public interface IProductsKitsRepository
{
	Task<bool> ExistsAsync(Guid id, CancellationToken cancellationToken);
	Task<bool> ExistsByNameAsync(string name, CancellationToken cancellationToken);		
	Task CreateAsync(ProductsKit config, CancellationToken cancellationToken);
	Task<ProductsKit> ReadAsync(Guid id, CancellationToken cancellationToken);
	Task<List<ProductsKit>> ReadAllAsync(CancellationToken cancellationToken);
	Task<List<ProductsKit>> ReadAllByWebServerIdentifierAsync(string serverIdentifier, CancellationToken cancellationToken);	
	Task UpdateAsync(ProductsKit kit, CancellationToken cancellationToken);	
	Task DeleteAsync(Guid id, CancellationToken cancellationToken);	
	/// <summary>
	/// The result is one tuple of three lists, one per component kind: web servers in Item1,
	/// databases in Item2 and app servers in Item3.
	/// </summary>
	Task<Tuple<List<ProductWebServer>, List<ProductDatabase>, List<ProductAppServer>>> ReadAllComponentsAsync(Guid id, CancellationToken cancellationToken);
	/// <summary>
	/// Takes one flat list of component Guids with no kind attached, unlike the three typed lists
	/// that ReadAllComponentsAsync returns.
	/// </summary>
	Task UpdateAllComponentsAsync(Guid id, List<Guid> componentsIds, CancellationToken cancellationToken);
}
