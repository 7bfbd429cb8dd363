/*
 * Dispatches API calls on an object that can be a favorite. ExecuteOperation matches an operation
 * index against the metadata for moving the object into a favorites group, or for asking whether
 * that move is possible. GetValue answers reads of the in-favorites flag by index. OnProcessEvent
 * maps a model property change to the attribute metadata that matches it. Each method returns
 * false or null when the index or property name is not one of its members, which tells the caller
 * that nothing was handled here.
 */
namespace Welletec.Polynom.Api.Service.Implementations.Objects;

using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites;

internal static class AbleToBeFavoriteImpl
{
    /// <summary>
    /// Выполняет операцию.
    /// </summary>
    /// <param name="ableToBeFavorite">Модельный ableToBeFavorite.</param>
    /// <param name="operationImpl">Реализация операции.</param>
    /// <param name="index">Индекс операции.</param>
    /// <returns>True, если операция выполнена.</returns>
    public static bool ExecuteOperation(IAbleToBeFavorite ableToBeFavorite, SyncOverAsyncOperationImpl operationImpl,
        byte index)
    {
        if (Meta.IntfAbleToBeFavorite.MoveToByTargetStructureItem.Match(index))
        {
            // The target group is parameter 0 and may be null; a null group makes the move fall
            // back to the current user's favorites catalog.
            FavoritesGroupImpl? favoritesGroupImpl = operationImpl.GetParamImpl<FavoritesGroupImpl>(0);
            favoritesGroupImpl.EnsureValidOrNull("Группа избранного");
            IFavoritesStructureItem? favoritesStructureItem = (favoritesGroupImpl?.FavoritesStructureItem).GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesStructureItem>();
            if (favoritesStructureItem is null)
            {
                // With no group given, the current user's favorites catalog is used; a null at any
                // step of the chain, or a catalog that is not a favorites structure item, leaves
                // no target.
                favoritesStructureItem = operationImpl.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry
                    .SecurityManager
                    .CurrentUser?
                    .Options?
                    .FavoritesCatalog as IFavoritesStructureItem;
                // With no target the move is skipped, but the call still completes with a void
                // result.
                if (favoritesStructureItem is null)
                    return operationImpl.ReturnVoid();
            }

            ableToBeFavorite.MoveTo(favoritesStructureItem);
            return operationImpl.ReturnVoid();
        }

        // Resolves the target the same way as the move; here a missing target answers false
        // instead of doing nothing.
        if (Meta.IntfAbleToBeFavorite.CanMoveToByTargetStructureItem.Match(index))
        {
            FavoritesGroupImpl? favoritesGroupImpl = operationImpl.GetParamImpl<FavoritesGroupImpl>(0);
            favoritesGroupImpl.EnsureValidOrNull("Группа избранного");
            IFavoritesStructureItem? favoritesStructureItem = (favoritesGroupImpl?.FavoritesStructureItem).GetWrapper<Welletec.Polynom.Wrapper.Properties.Extensions.Model.Favorites.IFavoritesStructureItem>();
            if (favoritesStructureItem is null)
            {
                favoritesStructureItem = operationImpl.ObjectManager.PropertiesModelRegistry.SecurityModelRegistry
                    .SecurityManager
                    .CurrentUser?
                    .Options?
                    .FavoritesCatalog as IFavoritesStructureItem;
                if (favoritesStructureItem is null)
                    return operationImpl.ReturnResult(false);
            }

            bool result = ableToBeFavorite.CanMoveTo(favoritesStructureItem);
            return operationImpl.ReturnResult(result);
        }

        // False means the index is not one of this interface's operations.
        return false;
    }

    /// <summary>
    /// Only IsInFavorites is mapped; any other property name gives null.
    /// </summary>
    internal static AttributeMeta? OnProcessEvent(string propertyName)
    {
        return propertyName switch
        {
            nameof(IAbleToBeFavorite.IsInFavorites)
                => Meta.IntfAbleToBeFavorite.IsInFavorites,
            _ => null
        };
    }

    public static bool GetValue(IAbleToBeFavorite ableToBeFavorite, byte index, out object? value)
    {
        if (Meta.IntfAbleToBeFavorite.IsInFavorites.Match(index))
        {
            value = ableToBeFavorite.IsInFavorites;
            return true;
        }

        // For an unmatched index, value is null and false reports that nothing was read.
        value = null;
        return false;
    }
}
