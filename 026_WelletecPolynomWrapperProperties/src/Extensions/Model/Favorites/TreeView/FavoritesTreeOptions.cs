/*
 * Flag set for a favorites tree, stored as uint; Default turns on only the ShowFavorites bit.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView
{
    using System;

    [Flags]
    public enum FavoritesTreeOptions : uint
    {
        None = 0,

        ShowFavorites = 1U << 0,

        Default = ShowFavorites,
    }
}
