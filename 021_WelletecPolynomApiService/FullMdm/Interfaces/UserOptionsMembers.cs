namespace Welletec.Polynom.Api.Service
{
    /// <summary>
    /// The user options' members (and their favourites tree's) in the form the API reads them, where the
    /// wrappers keep them private or under other names.
    /// </summary>
    public static partial class ApiObjectCreateMembers
    {
        extension(IUserOptions apiObject)
        {
            /// <summary>
            /// The additional options of the API before version 24: the user's restricted-list options, the
            /// one of the wrapper's additional options that carries their members.
            /// </summary>
            public IAdditionalUserOptions AdditionalUserOptions =>
                apiObject.ToApiObject<IAdditionalUserOptions>(apiObject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.UserOptions>()?.RestrictedListUserOptions);

            /// <summary>The favourites tree over the user's favourites catalog.</summary>
            public IFavoritesTree GetFavoritesTree(FavoritesTreeOptions options) =>
                apiObject.ToApiObject<IFavoritesTree>(apiObject.GetSessionObjectsSource().CreateFavoritesTree(
                    (Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesCatalog)apiObject.GetWrapper<Welletec.Polynom.Wrapper.Security.Extensions.Model.UserOptions>()!.FavoritesCatalog, options));
        }

        extension(IFavoritesTree apiObject)
        {
            public FavoritesTreeOptions Options =>
                (FavoritesTreeOptions)(int)apiObject.GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.TreeView.FavoritesTree>()!.FavoritesTreeOptions;
        }
    }
}
