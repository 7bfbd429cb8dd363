namespace Welletec.Polynom.Api
{
    [Flags]
    public enum FavoritesTreeOptions
    {
        None = 0,
        ShowFavorites = 1,
        Default = ShowFavorites
    }
}
