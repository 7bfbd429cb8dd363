/*
 * Declares a tree of favorites that exposes its read-only options.
 */
namespace Welletec.Polynom.Api;

public interface IFavoritesTree : ITree, IApiObject
{
    FavoritesTreeOptions Options { get; }
}
