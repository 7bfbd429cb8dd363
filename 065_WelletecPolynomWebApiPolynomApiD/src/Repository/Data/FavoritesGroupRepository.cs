/*
 * Reads, creates, renames and deletes favourites groups through the session's object store. Each
 * public operation does its work inside Run or Task.Run, and changes are made inside
 * Repository.Transaction. Found or created groups are mapped to the repository FavoritesGroup
 * model with an icon code. The explicit interface members then convert that model to the web model
 * and translate requests into the ids and names these methods take.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees;
using WebFav = Welletec.Polynom.Web.Api.Data.Models.Favorites;
using IWebFavoritesGroup = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites.IFavoritesGroup;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class FavoritesGroupRepository : Repository<NamedObject>, IFavoritesGroupDataService
{
    /// <summary>
    /// Used when CreateGroupAsync receives a null or empty name.
    /// </summary>
    private static readonly string DefaultFavGroupName = "Новая группа избранного";

    public ILogger<FavoritesGroupRepository> Logger { get; }

    public FavoritesGroupRepository(
        ILogger<FavoritesGroupRepository> logger,
        IPolynomApiMapper mapper,
        ISession session)
        : base(mapper, session)
    {
        Logger = logger;
    }


    /// <summary>
    /// Возвращает Группа избранного по Id
    /// </summary>
    /// <param name="uid">Идентификатор группы</param>
    /// <returns>Группа в избранном</returns>
    public async Task<FavoritesGroup> GetByUidAsync(
        string uid,
        CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                Guid id = Guid.Parse(uid);
                // The object is fetched by id as IAbleToHaveId and then cast, so an id that
                // belongs to something other than a group also ends in DataNotFoundException. A
                // uid that is not a GUID makes Guid.Parse throw first.
                var favoriteGroup = Session.Objects.Get<IAbleToHaveId>(id) as IFavoritesGroup;
                if (favoriteGroup == null)
                {
                    throw new DataNotFoundException();
                }

                return Map<IFavoritesGroup, FavoritesGroup>(favoriteGroup);
            },
            cancellationToken);
    }

    /// <summary>
    /// Возвращает группы корневого каталога избранного
    /// </summary>
    /// <returns>Группы избранного</returns>
    public async Task<List<FavoritesGroup>> GetAllInCatalogAsync(CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                // Only the direct groups of the signed-in user's catalogue are listed, without
                // descending into nested groups.
                var favoritesCatalog = Session.SecurityManager.CurrentUser.Options.FavoritesCatalog;

                List<FavoritesGroup> groups = new List<FavoritesGroup>();
                foreach (IFavoritesGroup favoritesGroup in favoritesCatalog.FavoritesGroups)
                {
                    FavoritesGroup group = Map<IFavoritesGroup, FavoritesGroup>(favoritesGroup);
                    group.IconCode = Mapper.MapIconCode(favoritesGroup);
                    // Each group's Path holds just the catalogue, because all of these groups sit
                    // directly under it.
                    group.Path = new List<NamedObject>
                        {Map<IFavoritesCatalog, NamedObject>(favoritesCatalog)};
                    groups.Add(group);
                }

                return groups;
            },
            cancellationToken);
    }

    public async Task<List<FavoritesGroup>> GetByGroupAsync(int favoritesGroupId, CancellationToken cancellationToken)
    {
        return await Run(
            () =>
            {
                // The variable holds the group looked up by favoritesGroupId. Its direct subgroups
                // are returned without Path being set.
                var favoritesCatalog =
                    Session.Objects.Get<IFavoritesGroup>(
                        CreateIdentifier(favoritesGroupId, IdentifiableObjectType.FavoritesGroup));
                if (favoritesCatalog == null)
                {
                    throw DataNotFoundException.FavoritesGroup();
                }

                List<FavoritesGroup> groups = new List<FavoritesGroup>();
                foreach (IFavoritesGroup favoritesGroup in favoritesCatalog.FavoritesGroups)
                {
                    FavoritesGroup group = Map<IFavoritesGroup, FavoritesGroup>(favoritesGroup);
                    group.IconCode = Mapper.MapIconCode(favoritesGroup);
                    groups.Add(group);
                }

                return groups;
            },
            cancellationToken);
    }

    /// <summary>
    /// Создает группу избранного
    /// </summary>
    /// <param name="parentObject">Родительский объект</param>
    /// <param name="groupName">Название группы</param>
    /// <returns>Объект созданной группы избранного</returns>
    public async Task<FavoritesGroup> CreateGroupAsync(
        Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject parentObject,
        string groupName,
        CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                // A null or empty name is replaced by the default name before the group is
                // created.
                if (string.IsNullOrEmpty(groupName))
                {
                    groupName = DefaultFavGroupName;
                }

                // The parent may be the catalogue or a group, since both are fetched as
                // IFavoritesStructureItem. A missing parent throws
                // DataNotFoundException.FavoritesItem.
                var favoritesCatalog =
                    Session.Objects.Get<IFavoritesStructureItem>(CreateIdentifier(parentObject))
                    ?? throw DataNotFoundException.FavoritesItem();


                // The group is created inside a transaction, and the object it returns is mapped
                // after the transaction completes.
                IFavoritesGroup? favoritesGroup = Repository.Transaction(Session, () =>
                    favoritesCatalog.CreateFavoritesGroup(groupName));

                FavoritesGroup newFavoritesGroup = Map<IFavoritesGroup, FavoritesGroup>(favoritesGroup);
                newFavoritesGroup.IconCode = Mapper.MapIconCode(favoritesGroup);

                return newFavoritesGroup;
            },
            cancellationToken);
    }

    /// <summary>
    /// Изменение имени группы избранного
    /// </summary>
    /// <param name="objectId">Идентификатор объекта</param>
    /// <param name="typeId">Идентификатор типа объекта</param>
    /// <param name="groupName">Новое имя группы</param>
    /// <returns>Группа избранного</returns>
    public async Task<FavoritesGroup> UpdateGroupAsync(
        int objectId,
        int typeId,
        string groupName,
        CancellationToken cancellationToken)
    {
        return await Run(
            () =>
            {
                // Получение группы избранного
                IFavoritesGroup? favoriteGroup =
                    Session.Objects.Get<IFavoritesGroup>(CreateIdentifier(objectId, typeId));

                if (favoriteGroup == null)
                {
                    throw DataNotFoundException.FavoritesGroup();
                }

                // Изменение имени группы избранного
                Repository.Transaction(Session, () =>
                {
                    // The name is assigned exactly as given. Unlike creation, an empty name is not
                    // replaced with the default.
                    favoriteGroup.Name = groupName;
                });

                FavoritesGroup result = Map<IFavoritesGroup, FavoritesGroup>(favoriteGroup);
                result.IconCode = Mapper.MapIconCode(favoriteGroup);

                return result;
            },
            cancellationToken);
    }

    /// <summary>
    /// Метод, реализующий удаление избранной группы
    /// </summary>
    /// <param name="groupId">ID группы</param>
    private void DeleteFavoriteGroup(int groupId)
    {
        // Callers run this inside their own transaction. A group that is not found is skipped
        // without error.
        IFavoritesGroup? favoriteGroup = Session.Objects.Get<IFavoritesGroup>(
            CreateIdentifier(groupId, IdentifiableObjectType.FavoritesGroup));

        if (favoriteGroup == null)
        {
            return;
        }

        favoriteGroup.Delete();
    }

    /// <summary>
    /// Удаление группы избранного
    /// </summary>
    /// <param name="groupId">идентификатор группы</param>
    public async Task DeleteGroupAsync(
        int groupId,
        CancellationToken cancellationToken)
    {
        // Deleting an id that matches no group completes without error.
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                DeleteFavoriteGroup(groupId);
            }, cancellationToken);
        }, cancellationToken);
    }

    /// <summary>
    /// Удаление нескольких групп избранного
    /// </summary>
    /// <param name="groupIds">список идентификаторов групп избранного для удаления</param>
    public async Task DeleteManyGroupsAsync(
        List<int> groupIds,
        CancellationToken cancellationToken)
    {
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                // Проверка, если хотя бы один из групп отсутствует, то выбросится исключение DataNotFoundException:
                foreach (int id in groupIds)
                {
                    IFavoritesGroup? favoriteGroup = Session.Objects.Get<IFavoritesGroup>(CreateIdentifier(id, IdentifiableObjectType.FavoritesGroup));
                    if (favoriteGroup == null)
                    {
                        throw DataNotFoundException.FavoritesGroup();
                    }
                }

                foreach (int id in groupIds)
                {
                    DeleteFavoriteGroup(id);
                }
            }, cancellationToken);
        }, cancellationToken);
    }

    private IWebFavoritesGroup ToWeb(FavoritesGroup group) => Mapper.Map<FavoritesGroup, WebFav.FavoritesGroup>(group);

    /// <summary>
    /// Группа избранного по идентификатору.
    /// </summary>
    public async Task<IWebFavoritesGroup> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
    {
        return await Run(
            () =>
            {
                // The request's ObjectId is always resolved with the FavoritesGroup type.
                var favoriteGroup = Session.Objects.Get<IFavoritesGroup>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.FavoritesGroup))
                    ?? throw DataNotFoundException.FavoritesGroup();
                FavoritesGroup group = Map<IFavoritesGroup, FavoritesGroup>(favoriteGroup);
                group.IconCode = Mapper.MapIconCode(favoriteGroup);
                return ToWeb(group);
            },
            cancellationToken);
    }

    async Task<IWebFavoritesGroup> IFavoritesGroupDataService.GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken)
        => ToWeb(await GetByUidAsync(request.Id, cancellationToken));

    async Task<List<IWebFavoritesGroup>> IFavoritesGroupDataService.GetAllAsync(CancellationToken cancellationToken)
        => (await GetAllInCatalogAsync(cancellationToken)).Select(ToWeb).ToList();

    /// <summary>
    /// Without a group id (no request, or id 0) gives all groups of the catalogue.
    /// </summary>
    async Task<List<IWebFavoritesGroup>> IFavoritesGroupDataService.GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken)
        => (request is null || request.ObjectId == 0
            ? await GetAllInCatalogAsync(cancellationToken)
            : await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToWeb).ToList();

    /// <summary>
    /// Without a parent the group is created in the current user's favourites catalogue.
    /// </summary>
    async Task<IWebFavoritesGroup> IFavoritesGroupDataService.CreateAsync(ICreateFavoritesGroupRequest request, CancellationToken cancellationToken)
    {
        // ToOld converts the request's parent. When it yields null, an identifier for the user's
        // catalogue is built from its ObjectId and its mapped object type.
        var parent = request.Parent.ToOld();
        if (parent is null)
        {
            var catalog = Session.SecurityManager.CurrentUser.Options.FavoritesCatalog;
            parent = IdentifiableObject.Create(catalog.ObjectId, Mapper.Map(catalog.ObjectType));
        }
        return ToWeb(await CreateGroupAsync(parent, request.Name, cancellationToken));
    }

    async Task<IWebFavoritesGroup> IFavoritesGroupDataService.UpdateAsync(IUpdateFavoritesGroupRequest request, CancellationToken cancellationToken)
        => ToWeb(await UpdateGroupAsync(request.ObjectId, (int)request.TypeId, request.Name, cancellationToken));

    Task IFavoritesGroupDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
        => DeleteGroupAsync(request.ObjectId, cancellationToken);

    Task IFavoritesGroupDataService.DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken)
        => DeleteManyGroupsAsync(request.Identifiers.Select(x => x.ObjectId).ToList(), cancellationToken);
}
