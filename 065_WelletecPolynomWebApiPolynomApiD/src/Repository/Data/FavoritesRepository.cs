/*
 * Serves the current user's favorites tree (a catalog, groups and favorite objects) by looking
 * objects up in the session, changing them inside Repository.Transaction and mapping them to
 * FavoritesItem models. Read and add methods fill each item the same way: map the object, then set
 * its icon code, owner group, path from GetPath and applicability. Delete and move branch on the
 * identifier's type. A group is handled as a group, while any other object is treated as a
 * favorite and checked against the user's catalog with IsInFavorites. The explicit
 * IFavoritesDataService members at the end turn requests into identifiers with ToOld and map
 * results to web models with ToWeb.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using IClassifiableObject = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IClassifiableObject;
using IFavoritesItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites.IFavoritesItem;
using WebFav = Welletec.Polynom.Web.Api.Data.Models.Favorites;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    public class FavoritesRepository : Repository<NamedObject>, IFavoritesDataService
    {
        public FavoritesRepository(ILogger<FavoritesRepository> logger, 
            IPolynomApiMapper mapper, ISession session) : base(mapper, session)
        {
        }

        /// <summary>
        /// Builds the breadcrumb path of a favorites node as named objects. A group contributes the
        /// chain returned by its own GetPath, and any other node, such as the catalog, becomes a
        /// one-element list holding only itself. The mapped list must contain a catalog entry with
        /// an empty name, or First throws InvalidOperationException. That entry then gets a fixed
        /// display name, so the root of the path is shown with a readable name.
        /// </summary>
        public static List<NamedObject> GetPath(IFavoritesStructureItem favoritesStructureItem,
            IPolynomApiMapper mapper)
        {
            List<NamedObject> result = new List<NamedObject>();

            if (favoritesStructureItem is IFavoritesGroup item)
            {
                result = mapper.Map(item.GetPath());
            }
            else
            {
                result = mapper.Map(new List<IApiObject> { favoritesStructureItem });
            }

            NamedObject namedObject = result.First(x => string.IsNullOrEmpty(x.Name) && x.TypeId == IdentifiableObjectType.FavoritesCatalog);
            if (string.IsNullOrEmpty(namedObject.Name))
            {
                namedObject.Name = "Избранное";
            }

            return result;
        }

        /// <summary>
        /// Lists the favorites in one group's Favorites collection. A missing group raises the
        /// group-not-found error before anything is mapped. Every returned item gets the same owner
        /// group, built from the requested id, and the same path, which is taken from the group
        /// rather than from the favorite.
        /// </summary>
        public async Task<List<FavoritesItem>> GetByGroupAsync(int favoritesGroupId, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var favoritesGroup = Session.Objects.Get<IFavoritesGroup>(CreateIdentifier(favoritesGroupId, IdentifiableObjectType.FavoritesGroup));

                if (favoritesGroup == null)
                {
                    throw DataNotFoundException.FavoritesGroup();
                }
                var result = new List<FavoritesItem>();
                foreach (IAbleToBeFavorite favorite in favoritesGroup.Favorites)
                {
                    var favoritesItem = Map<IAbleToBeFavorite, FavoritesItem>(favorite);
                    favoritesItem.IconCode = Mapper.MapIconCode(favorite);
                    favoritesItem.OwnerGroup = IdentifiableObject.Create(favoritesGroupId, IdentifiableObjectType.FavoritesGroup);
                    favoritesItem.Path = GetPath(favoritesGroup, Mapper);
                    favoritesItem.Applicability = Mapper.MapApplicability(favorite);
                    result.Add(favoritesItem);
                }
                return result;
            }, cancellationToken);
        }

        /// <summary>
        /// Delegates to GetCatalogObjects inside Run, the same wrapper the other reads use.
        /// </summary>
        public async Task<List<FavoritesItem>> GetByCatalogAsync(CancellationToken cancellationToken)
        {
            return await Run(GetCatalogObjects, cancellationToken);
        }

        /// <summary>
        /// Removes one node from the current user's favorites and is shared by DeleteAsync and
        /// DeleteManyAsync, which supply the transaction. A group identifier deletes the group
        /// object itself. Any other identifier is looked up as a favorite and removed from wherever
        /// it sits at or below the catalog. A missing object, or one not in the user's favorites,
        /// returns without doing anything.
        /// </summary>
        private void DeleteFavoriteObject(IdentifiableObject objectIdentifier)
        {
            IFavoritesStructureItem item;

            if (objectIdentifier.TypeId == IdentifiableObjectType.FavoritesGroup)
            {
                var favoriteGroup = Session.Objects.Get<IFavoritesGroup>(CreateIdentifier(objectIdentifier));
                if (favoriteGroup == null)
                {
                    return;
                }

                favoriteGroup.Delete();
                return;
            }

            var favorite = Session.Objects.Get<IAbleToBeFavorite>(CreateIdentifier(objectIdentifier));

            if (favorite == null)
            {
                return;
            }

            if (IsInFavorites(favorite))
            {
                var catalog = Session.SecurityManager.CurrentUser.Options.FavoritesCatalog;
                item = catalog;
                // The null-conditional call skips removal when the user has no favorites catalog.
                item?.RemoveFavoriteHereOrBelow(favorite);
            }
        }

        /// <summary>
        /// Deletes a single node in its own transaction on a pool thread. Unlike DeleteManyAsync,
        /// an identifier that matches no object is ignored rather than reported.
        /// </summary>
        public async Task DeleteAsync(IdentifiableObject identifier, CancellationToken cancellationToken)
        {
            await Task.Run(() => Repository.Transaction(Session, () =>
            {
                DeleteFavoriteObject(identifier);
            }), cancellationToken);
        }

        public async Task DeleteManyAsync(List<IdentifiableObject> identifiers, CancellationToken cancellationToken)
        {
            await Task.Run(() => Repository.Transaction(Session, () =>
            {
                // Existence is checked for every identifier before any deletion, so one unknown id
                // throws not-found and nothing is removed. The lookup is untyped, so an object
                // that exists but is not a favorite passes here and is later skipped by
                // DeleteFavoriteObject.
                foreach (var identifier in identifiers)
                {
                    if (Session.Objects.Get(CreateIdentifier(identifier)) is null)
                    {
                        throw DataNotFoundException.FavoritesItem();
                    }
                }
                foreach (var identifier in identifiers)
                {
                    DeleteFavoriteObject(identifier);
                }
            }), cancellationToken);
        }

        /// <summary>
        /// Adds one object under a parent node, either the catalog or a group, and returns it as a
        /// FavoritesItem. An object id that resolves to nothing is reported as a bad request.
        /// </summary>
        public async Task<FavoritesItem> AddToFavoritesAsync(IdentifiableObject objectId, IdentifiableObject parentObject, CancellationToken cancellationToken)
        {
            return await Run(() =>
             {
                 var owner = Session.Objects.Get<IFavoritesStructureItem>(CreateIdentifier(parentObject));
                 var itemToAdd = Session.Objects.Get<IAbleToBeFavorite>(CreateIdentifier(objectId));

                  if (itemToAdd == null)
                 {
                     throw new BadRequestException();
                 }

                 // Only AddFavorite runs in the transaction. The mapping below reads the object
                 // after the change, and the owner group is echoed from the caller's parentObject.
                 Repository.Transaction(Session, () => owner.AddFavorite(itemToAdd));

                 var favoritesItem = Map<IAbleToBeFavorite, FavoritesItem>(itemToAdd);
                 favoritesItem.IconCode = Mapper.MapIconCode(itemToAdd);
                 favoritesItem.OwnerGroup = parentObject;
                 favoritesItem.Path = GetPath(owner, Mapper);
                 favoritesItem.Applicability = Mapper.MapApplicability(itemToAdd);
                 return favoritesItem;
             }, cancellationToken);
        }

        public async Task<IReadOnlyList<FavoritesItem>> AddManyToFavoritesAsync(List<IdentifiableObject> objects, IdentifiableObject parentObject, CancellationToken cancellationToken)
        {
            return await Run(() =>
            {
                var owner = Session.Objects.Get<IFavoritesStructureItem>(CreateIdentifier(parentObject));

                var result = new List<FavoritesItem>();
                foreach (var obj in objects)
                {
                    var itemToAdd = Session.Objects.Get<IAbleToBeFavorite>(CreateIdentifier(obj));
                    if (itemToAdd == null)
                    {
                        throw new BadRequestException();
                    }

                    // Each add commits in its own transaction. If a later object is missing and
                    // BadRequestException is thrown, the objects added before it stay in
                    // favorites.
                    Repository.Transaction(Session, () => owner.AddFavorite(itemToAdd));

                    var favoritesItem = Map<IAbleToBeFavorite, FavoritesItem>(itemToAdd);
                    favoritesItem.IconCode = Mapper.MapIconCode(itemToAdd);
                    favoritesItem.OwnerGroup = parentObject;
                    favoritesItem.Path = GetPath(owner, Mapper);
                    favoritesItem.Applicability = Mapper.MapApplicability(itemToAdd);
                    result.Add(favoritesItem);
                }

                return result;
            }, cancellationToken);
        }

        public async Task MoveToGroupAsync(IdentifiableObject item, IdentifiableObject parentObject, CancellationToken cancellationToken)
        {
            // Moving a node onto itself is refused before any session lookup.
            if (item.Equals(parentObject))
            {
                throw new AppException("Операция запрещена.");
            }

            await Task.Run(() => Repository.Transaction(Session, () =>
            {
                var owner = Session.Objects.Get<IFavoritesStructureItem>(CreateIdentifier(parentObject));
                if (owner == null)
                {
                    throw DataNotFoundException.FavoritesItem();
                }
                // A group moves as a whole through MoveTo.
                if (item.TypeId == IdentifiableObjectType.FavoritesGroup)
                {
                    var group = Session.Objects.Get<IFavoritesGroup>(CreateIdentifier(item.ObjectId, IdentifiableObjectType.FavoritesGroup));
                    if (group == null)
                    {
                        throw DataNotFoundException.FavoritesGroup();
                    }
                    group.MoveTo(owner);
                    return;
                }

                var objectToMove = Session.Objects.Get<IApiObject>(CreateIdentifier(item));
                if (objectToMove == null)
                {
                    throw DataNotFoundException.FavoritesItem();
                }
                // An object that exists but cannot be a favorite, or is not currently one, is left
                // untouched and no error is raised.
                if (objectToMove is IAbleToBeFavorite ableToBeFavorite && IsInFavorites(ableToBeFavorite))
                {
                    MoveFavorite(ableToBeFavorite, owner);
                }
            }), cancellationToken);
        }

        /// <summary>
        /// Reports whether an object is anywhere in the current user's favorites. An unknown object
        /// throws not-found, while a known object that is not favorited yields false.
        /// </summary>
        public async Task<bool> IsInFavoritesAsync(IdentifiableObject objectId, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                var obj = Session.Objects.Get<IAbleToBeFavorite>(CreateIdentifier(objectId));
                if (obj == null)
                {
                    throw DataNotFoundException.AbleToBeFavorite();
                }

                return IsInFavorites(obj);
            }, cancellationToken);
        }

        /// <summary>
        /// Reads the items in the catalog's Favorites collection. The owner group is built from the
        /// catalog's own id and its mapped object type, and every item gets the catalog's path from
        /// GetPath.
        /// </summary>
        private List<FavoritesItem> GetCatalogObjects()
        {
            var favoritesCatalog = Session.SecurityManager.CurrentUser.Options.FavoritesCatalog;

            var result = new List<FavoritesItem>();
            foreach (IAbleToBeFavorite favorite in favoritesCatalog.Favorites)
            {
                var favoritesItem = Map<IAbleToBeFavorite, FavoritesItem>(favorite);
                favoritesItem.IconCode = Mapper.MapIconCode(favorite);
                favoritesItem.OwnerGroup = IdentifiableObject.Create(favoritesCatalog.ObjectId, Mapper.Map(favoritesCatalog.ObjectType));
                favoritesItem.Path = GetPath(favoritesCatalog, Mapper);
                favoritesItem.Applicability = Mapper.MapApplicability(favorite);
                result.Add(favoritesItem);
            }
            return result;
        }

        /// <summary>
        /// Находится ли объект в избранном текущего пользователя (в его каталоге или ниже).
        /// </summary>
        private bool IsInFavorites(IAbleToBeFavorite favorite)
            => Session.SecurityManager.CurrentUser.Options.FavoritesCatalog.IsThereFavoriteHereOrBelow(favorite);

        /// <summary>
        /// Переносит объект избранного текущего пользователя в другую группу (или в каталог).
        /// </summary>
        private void MoveFavorite(IAbleToBeFavorite favorite, IFavoritesStructureItem owner)
        {
            // Removal comes before the add because, when the owner lies at or below the catalog,
            // removing afterwards would also strip the entry just added. MoveToGroupAsync runs
            // both steps in one transaction.
            Session.SecurityManager.CurrentUser.Options.FavoritesCatalog.RemoveFavoriteHereOrBelow(favorite);
            owner.AddFavorite(favorite);
        }

        /// <summary>
        /// Converts a repository FavoritesItem to the web model that the explicit interface members
        /// and GetByIdAsync return.
        /// </summary>
        private IFavoritesItem ToWeb(FavoritesItem item) => Mapper.Map<FavoritesItem, WebFav.FavoritesItem>(item);

        /// <summary>
        /// Объект избранного по идентификатору: the favourite object itself, with its icon and applicability.
        /// </summary>
        public async Task<IClassifiableObject> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
        {
            // The object is looked up without a parent node, so unlike the list and add methods
            // this sets no OwnerGroup or Path.
            return await Run(() =>
            {
                var favorite = Session.Objects.Get<IAbleToBeFavorite>(CreateIdentifier(request.ToOld()));
                if (favorite == null)
                {
                    throw DataNotFoundException.FavoritesItem();
                }
                var favoritesItem = Map<IAbleToBeFavorite, FavoritesItem>(favorite);
                favoritesItem.IconCode = Mapper.MapIconCode(favorite);
                favoritesItem.Applicability = Mapper.MapApplicability(favorite);
                return (IClassifiableObject)ToWeb(favoritesItem);
            }, cancellationToken);
        }

        /// <summary>
        /// The explicit interface members adapt request objects to the identifiers the public
        /// methods take, using ToOld, and map the returned items through ToWeb. The group request
        /// supplies only its ObjectId, and GetByGroupAsync fixes the type to group.
        /// </summary>
        async Task<List<IFavoritesItem>> IFavoritesDataService.GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => (await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToWeb).ToList();

        async Task<List<IFavoritesItem>> IFavoritesDataService.GetByCatalogAsync(CancellationToken cancellationToken)
            => (await GetByCatalogAsync(cancellationToken)).Select(ToWeb).ToList();

        async Task<IFavoritesItem> IFavoritesDataService.AddAsync(IAddToRequest request, CancellationToken cancellationToken)
            => ToWeb(await AddToFavoritesAsync(request.Item.ToOld(), request.Owner.ToOld(), cancellationToken));

        async Task<List<IFavoritesItem>> IFavoritesDataService.AddManyAsync(IAddManyToRequest request, CancellationToken cancellationToken)
            => (await AddManyToFavoritesAsync(request.Items.Select(x => x.ToOld()).ToList(), request.Owner.ToOld(), cancellationToken)).Select(ToWeb).ToList();

        /// <summary>
        /// Remove and IsInFavorites pass the request itself through ToOld, so the request doubles
        /// as the node's identifier.
        /// </summary>
        Task IFavoritesDataService.RemoveAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => DeleteAsync(request.ToOld(), cancellationToken);

        Task IFavoritesDataService.RemoveManyAsync(IRemoveManyRequest request, CancellationToken cancellationToken)
            => DeleteManyAsync(request.Identifiers.Select(x => x.ToOld()).ToList(), cancellationToken);

        Task IFavoritesDataService.MoveToGroupAsync(IMoveToRequest request, CancellationToken cancellationToken)
            => MoveToGroupAsync(request.Item.ToOld(), request.Owner.ToOld(), cancellationToken);

        Task<bool> IFavoritesDataService.IsInFavoritesAsync(IIdentifierRequest request, CancellationToken cancellationToken)
            => IsInFavoritesAsync(request.ToOld(), cancellationToken);
    }
}
