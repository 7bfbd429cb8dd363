/*
 * Flags for the favorites tree. Default (1) shows favorites without a counter.
 */
namespace Welletec.Polynom.Web.Api.Data.Tree;

[Flags]
public enum FavoritesTreeOptions
{
    None = 0,

    ShowFavorites = 1 << 0,
    ShowCounter = 1 << 1,

    Default = ShowFavorites
}
