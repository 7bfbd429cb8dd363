/*
 * Recursive node used when favorites are imported: each node has a name, an optional guid string
 * and child nodes of the same interface type.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
namespace Welletec.Polynom.Web.Api.Data.Models.Favorites;

public class ImportFavoriteNodeItem: IImportFavoriteNodeItem
{
	public string Name { get; set; } = null!;
	public string? Guid { get; set; }
	
	/// <summary>
	/// Starts as an empty list, so a leaf node has zero children rather than null and can be walked
	/// without null checks.
	/// </summary>
	public List<IImportFavoriteNodeItem> InnerNodes { get; set; } = new List<IImportFavoriteNodeItem>();
	
	public static IImportFavoriteNodeItem DefaultObject => new ImportFavoriteNodeItem();
}
