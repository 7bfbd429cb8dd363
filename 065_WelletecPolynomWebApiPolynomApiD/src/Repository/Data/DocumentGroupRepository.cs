/*
 * Serves document groups of the Polynom API session as DocumentGroup data objects and, through the
 * explicit IDocumentGroupDataService members, as web models. Every read maps the API group with
 * the generic mapper and then the private Map overload, which adds Path, Count, HasObjects and
 * IconCode. Groups sit under a catalog or another group, and the list reads return only the direct
 * child groups of one of these. Create, edit and delete first fetch the API object, throw
 * DataNotFoundException if it is absent, then change it inside Repository.Transaction. Statistics
 * walk the whole subgroup tree recursively.
 */
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Exceptions;
using APIDocumentGroup = Welletec.Polynom.Api.IDocumentGroup;
using APIDocumentCatalog = Welletec.Polynom.Api.IDocumentCatalog;
using APISession = Welletec.Polynom.Api.ISession;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Localization.Resources;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using DocumentGroup = Welletec.Polynom.Web.Api.Data.Classification.DocumentGroup;
using GroupStatistics = Welletec.Polynom.Web.Api.Data.Classification.GroupStatistics;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;
using IdentifiableObjectType = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObjectType;
using NamedObject = Welletec.Polynom.Web.Api.Data.Base.NamedObject;
using IWebDocumentGroup = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IDocumentGroup;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IWebNamedObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Репозиторий группы документов
/// </summary>
public class DocumentGroupRepository : LocateableObjectRepository<DocumentGroup>, IDocumentGroupDataService
{
    public ILogger<DocumentGroupRepository> Logger { get; }

    /// <summary>
    /// Конструктор репозитория
    /// </summary>
    public DocumentGroupRepository(
        ILogger<DocumentGroupRepository> logger,
        IPolynomApiMapper mapper,
        APISession session) : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    /// Получить путь группы документов
    /// </summary>
    /// <param name="documentGroup">Группа документов</param>
    /// <param name="mapper">Маппер</param>
    public static List<NamedObject> GetPath(APIDocumentGroup documentGroup, IPolynomApiMapper mapper)
    {
        // A top-level group, one with no ParentGroup, gets a path of its catalog's Reference
        // followed by the catalog. A nested group gets the mapped result of GetPath on its parent
        // group. Neither branch adds the group itself here.
        return documentGroup.ParentGroup == null
            ? mapper.Map(
                new List<Welletec.Polynom.Api.IApiObject>
                {
                    documentGroup.ParentCatalog.Reference,
                    documentGroup.ParentCatalog
                })
            : mapper.Map(documentGroup.ParentGroup.GetPath());
    }

    /// <summary>
    /// Получить количество элементов группы
    /// </summary>
    /// <param name="documentGroup">Группа документов</param>
    /// <returns>Количество элементов группы</returns>
    private int GetCount(APIDocumentGroup documentGroup)
    {
        // Counts direct children only, subgroups plus documents, with no deeper levels. Example: 2
        // subgroups and 3 documents give 5.
        return documentGroup.DocumentGroups.Count + documentGroup.Documents.Count;
    }

    /// <summary>
    /// Маппинг для группы
    /// </summary>
    /// <param name="source">Группа документов</param>
    /// <param name="destination">Группа DataSource</param>
    private void Map(APIDocumentGroup source, DocumentGroup destination)
    {
        // These four fields are what this step adds on top of the generic mapping.
        destination.Path = GetPath(source, Mapper);
        destination.Count = GetCount(source);
        // HasObjects looks at documents only, so a group with subgroups but no documents gets
        // false even though its Count is above zero.
        destination.HasObjects = source.Documents.Count > 0;
        destination.IconCode = Mapper.MapIconCode(source);
    }

    /// <summary>
    /// Маппинг для группы
    /// </summary>
    /// <param name="source">Группа документов</param>
    private DocumentGroup Map(APIDocumentGroup source)
    {
        // Runs both mapping steps in one call. This is the overload given to Select in the list
        // reads and used by the single-group reads.
        var destination = Map<APIDocumentGroup, DocumentGroup>(source);
        Map(source, destination);
        return destination;
    }

    /// <summary>
    /// Получить группу по местоположению
    /// </summary>
    /// <param name="location">Местоположение группы документов</param>
    /// <param name="cancellationToken">Идентификатор токена отмены</param>
    /// <returns>Группа документов</returns>
    public override async Task<DocumentGroup> GetByLocationAsync(string location,
        CancellationToken cancellationToken = default)
    {
        // A Map overload of this class is passed as the step that completes the mapped group.
        return await GetLocateableObjectAsync<APIDocumentGroup>(
            location, Map, cancellationToken);
    }

    /// <summary>
    /// Получить группу по uid
    /// </summary>
    /// <param name="uid">Uid группы документов</param>
    /// <param name="cancellationToken">Идентификатор токена отмены</param>
    /// <returns>Группа документов</returns>
    public async Task<DocumentGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Guid.Parse throws for a null or non-GUID uid before any lookup takes place.
            var groupUid = Guid.Parse(uid);

            var apiDocumentGroupBuff = Session.Objects.Get<APIDocumentGroup>(groupUid);

            // An unknown uid raises the plain DataNotFoundException without a typed factory.
            if (apiDocumentGroupBuff is null)
            {
                throw new DataNotFoundException();
            }


            return Map(apiDocumentGroupBuff);

        }, cancellationToken);
    }

    /// <summary>
    /// Получить группу по идентификатору
    /// </summary>
    /// <param name="identifier">Идентификатор группы документов</param>
    /// <param name="cancellationToken">Идентификатор токена отмены</param>
    /// <returns>Группа документов</returns>
    public override async Task<DocumentGroup> GetByIdAsync(
        IIdentifiableObject identifier, CancellationToken cancellationToken = default)
    {
        return await GetByIdentifierAsync<APIDocumentGroup>(
            identifier, Map, cancellationToken);
    }

    /// <summary>
    /// Получить группы документов по группе
    /// </summary>
    /// <param name="documentGroupId">Идентификатор группы документов</param>
    /// <param name="cancellationToken">Идентификатор токена отмены</param>
    /// <returns>Группы документов</returns>
    public async Task<IReadOnlyList<DocumentGroup>> GetByGroupAsync(
        int documentGroupId, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The id is typed as DocumentGroup. A missing group throws, unlike GetByCatalogAsync,
            // which returns an empty list for a missing catalog.
            var documentGroup = Session.Objects.Get<APIDocumentGroup>(
                CreateIdentifier(documentGroupId, IdentifiableObjectType.DocumentGroup));

            if (documentGroup is null)
            {
                throw DataNotFoundException.DocumentGroup();
            }

            // A null or empty subgroup collection yields a new empty list, so the caller gets a
            // list in both cases.
            if (documentGroup.DocumentGroups is null ||
                documentGroup.DocumentGroups?.Count == 0)
            {
                return new List<DocumentGroup>();
            }

            // Only direct subgroups are listed, each mapped with both steps.
            return documentGroup.DocumentGroups.Select(Map).ToList();

        }, cancellationToken);
    }

    /// <summary>
    /// Получить группы документов по справочнику
    /// </summary>
    /// <param name="documentCatalogId">Идентификатор справочника</param>
    public async Task<IReadOnlyList<DocumentGroup>> GetByCatalogAsync(
        int documentCatalogId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var documentCatalog = Session.Objects.Get<APIDocumentCatalog>(
                CreateIdentifier(documentCatalogId, IdentifiableObjectType.DocumentCatalog));

            // An unknown catalog id gives an empty list instead of an exception.
            if (documentCatalog is null)
            {
                return new List<DocumentGroup>();
            }

            // Only the catalog's direct groups are returned; groups nested under them are not
            // included.
            return documentCatalog.DocumentGroups.Select(Map).ToList();

        }, cancellationToken);
    }

    /// <summary>
    /// Создать группу документов
    /// </summary>
    /// <param name="parentId">Идентификатор родителя группы</param>
    /// <param name="name">Имя</param>
    public async Task<DocumentGroup> CreateAsync(
        IdentifiableObject parentId,
        string name,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The parent is fetched as a general API object, using the TypeId the caller supplies.
            // Its runtime type then decides where the group is created.
            var parent = Session.Objects.Get<Welletec.Polynom.Api.IApiObject>(
                CreateIdentifier(parentId.ObjectId, parentId.TypeId));

            if(parent is null)
            {
                throw new DataNotFoundException();
            }
            
            APIDocumentGroup documentCatalogBuff;

            // A catalog parent gets a top-level group and a group parent gets a subgroup. Each
            // creation runs inside Repository.Transaction, whose return value is the new group.
            if (parent is APIDocumentCatalog documentCatalog)
                documentCatalogBuff = Repository.Transaction(Session, () =>
                {
                    return documentCatalog.CreateDocumentGroup(name);
                });
            else if(parent is APIDocumentGroup documentGroup)
                documentCatalogBuff = Repository.Transaction(Session, () =>
                {
                    return documentGroup.CreateDocumentGroup(name);
                });
            else
            {
                // A parent of any other type raises DataNotFoundException.InvalidType(), and
                // nothing is created.
                throw DataNotFoundException.InvalidType();
            }

            // The new group is mapped after the transaction call has returned.
            return Map(documentCatalogBuff);

        }, cancellationToken);
    }

    /// <summary>
    /// Удалить группу документов
    /// </summary>
    /// <param name="documentGroupId">Идентификатор группы документов, которую необходимо удалить</param>
    public async Task DeleteAsync(int documentGroupId,
        CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var documentGroupToDelete =
                Session.Objects.Get<APIDocumentGroup>(
                    CreateIdentifier(documentGroupId,IdentifiableObjectType.DocumentGroup));
            
            // A missing group throws before any transaction is started.
            if (documentGroupToDelete is null)
            {
                throw DataNotFoundException.DocumentGroup();
            }

            Repository.Transaction(Session, () =>
            {
                // Delete is called on the API group inside Repository.Transaction, and the method
                // returns no value.
                documentGroupToDelete.Delete();
            });
        }, cancellationToken);
    }

    /// <summary>
    /// Заполняет информацию о подгруппах
    /// </summary>
    /// <param name="documentGroup">Группа документов</param>
    /// <param name="groupStatistics">Статистика группы документов</param>
    private static void FillSubGroupsInfo(APIDocumentGroup documentGroup, GroupStatistics groupStatistics)
    {
        // Walks every level below the group depth-first. It adds each subgroup's documents to
        // AllObjectsCount, visits that subgroup's own subgroups, and after the loop adds this
        // level's number of subgroups to SubGroupsCount, so all groups below the start are
        // counted. Example: subgroups A (3 documents, one subgroup C with 4) and B (1 document)
        // add 3+4+1 = 8 to AllObjectsCount and 1+2 = 3 to SubGroupsCount.
        foreach (var apiDocumentGroup in documentGroup.DocumentGroups)
        {
            groupStatistics.AllObjectsCount += apiDocumentGroup.Documents.Count;
            FillSubGroupsInfo(apiDocumentGroup, groupStatistics);
        }

        groupStatistics.SubGroupsCount += documentGroup.DocumentGroups.Count;
    }

    /// <summary>
    /// Получить статистику по указанной группе документов
    /// </summary>
    /// <param name="documentGroupId">Идентификатор группы документов, по которой требуется получить данные </param>
    /// <returns>Статистика по переданной группе документов</returns>
    public async Task<GroupStatistics> GetStatisticsAsync(
        int documentGroupId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var apiDocumentGroup = Session.Objects.Get<APIDocumentGroup>(
                CreateIdentifier(documentGroupId, IdentifiableObjectType.DocumentGroup));

            if (apiDocumentGroup is null)
            {
                throw DataNotFoundException.DocumentGroup();
            }

            // GroupsCount and ObjectsCount hold the direct counts. AllObjectsCount starts with the
            // group's own documents, and FillSubGroupsInfo adds those of every group below.
            // Example: with the tree shown on FillSubGroupsInfo and 2 documents in the start
            // group, GroupsCount is 2, ObjectsCount is 2 and AllObjectsCount is 10.
            var destination = new GroupStatistics()
            {
                GroupsCount = apiDocumentGroup.DocumentGroups.Count,
                ObjectsCount = apiDocumentGroup.Documents.Count,
                AllObjectsCount = apiDocumentGroup.Documents.Count
            };

            FillSubGroupsInfo(apiDocumentGroup, destination);
            return destination;

        }, cancellationToken);
    }

    /// <summary>
    /// Редактировать группу документов
    /// </summary>
    /// <param name="documentGroup">Группа документов</param>
    public async Task<DocumentGroup> EditAsync(
        DocumentGroup documentGroup,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Only ObjectId is taken from the argument, and the type is always DocumentGroup.
            var apiDocumentGroup = 
                Session.Objects.Get<APIDocumentGroup>(
                    CreateIdentifier(documentGroup.ObjectId, IdentifiableObjectType.DocumentGroup));
            
            if (apiDocumentGroup is null)
            {
                throw DataNotFoundException.DocumentGroup();
            }

            Repository.Transaction(Session, () =>
            {
                // A null or empty Name keeps the stored name, so a name cannot be cleared here.
                // The value is set through reflection on the object's runtime type, and if that
                // type had no public Name property, the null-forgiving access would end in a
                // NullReferenceException.
                if (!string.IsNullOrEmpty(documentGroup.Name))
                {
                    apiDocumentGroup.GetType().GetProperty("Name")!.SetValue(apiDocumentGroup, documentGroup.Name);
                }

                // Description is written through its Value property, and null leaves it as it is.
                if (documentGroup.Description != null)
                {
                    apiDocumentGroup.Description.Value = documentGroup.Description;
                }

                // An icon code of 0 means unchanged, so 0 itself cannot be stored through this
                // method.
                if (documentGroup.IconCode != 0)
                {
                    apiDocumentGroup.IconCode = documentGroup.IconCode;
                }

                // Null leaves IsEntry unchanged, while true or false is written.
                if (documentGroup.IsEntry != null)
                {
                    apiDocumentGroup.IsEntry = documentGroup.IsEntry.Value;
                }
            });

            // The result is mapped from the API group after the transaction call, so it shows the
            // stored values.
            return Map(apiDocumentGroup);

        }, cancellationToken);
    }

    #region IDocumentGroupDataService

    /// <summary>
    /// Converts the data object to the web model type through the same mapper.
    /// </summary>
    private IWebDocumentGroup ToModel(DocumentGroup group) => Map<DocumentGroup, Web.Api.Data.Models.Classification.DocumentGroup>(group);

    /// <summary>
    /// The web type id is cast by numeric value to the data enum.
    /// </summary>
    private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
        => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

    async Task<IWebDocumentGroup> ILocateableDataService<IWebDocumentGroup>.GetByLocationAsync(string location,
        CancellationToken cancellationToken)
        => ToModel(await GetByLocationAsync(location, cancellationToken));

    /// <summary>
    /// The lookup uses the identifier's own TypeId as an ILocateableApiObject, so it accepts any
    /// locatable object. A missing one throws DataNotFoundException.ApiObject().
    /// </summary>
    Task<string> ILocateableDataService<IWebDocumentGroup>.GetDefaultLocationAsync(IWebIdentifiable identifier,
        CancellationToken cancellationToken)
        => Run(() => (Session.Objects.Get<Welletec.Polynom.Api.ILocateableApiObject>(
                CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
            ?? throw DataNotFoundException.ApiObject()).GetDefaultLocation(), cancellationToken);

    async Task<IWebDocumentGroup> IBaseDataService<IWebDocumentGroup>.GetByIdAsync(IGetByIdRequest request,
        CancellationToken cancellationToken)
        => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

    async Task<IWebDocumentGroup> IDocumentGroupDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
        => ToModel(await GetByUidAsync(uid, cancellationToken));

    /// <summary>
    /// Each listed group is converted with ToModel into a new List.
    /// </summary>
    async Task<List<IWebDocumentGroup>> IDocumentGroupDataService.GetByGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => (await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

    async Task<List<IWebDocumentGroup>> IDocumentGroupDataService.GetByCatalogAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => (await GetByCatalogAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

    /// <summary>
    /// Statistics go straight to the web statistics model through the mapper, without ToModel.
    /// </summary>
    async Task<IGroupStatistics> IDocumentGroupDataService.GetStatisticsAsync(IIdentifierRequest request,
        CancellationToken cancellationToken)
        => Map<GroupStatistics, Web.Api.Data.Models.Statistics.GroupStatistics>(
            await GetStatisticsAsync(request.ObjectId, cancellationToken));

    /// <summary>
    /// No part library backs the client API here: the library's document paths are not found.
    /// </summary>
    Task<List<IWebNamedObject>> IDocumentGroupDataService.GetAssortmentsDocumentsPathAsync(
        CancellationToken cancellationToken)
        => Task.FromException<List<IWebNamedObject>>(new NotFoundException(ErrorStrings.ComponentLibraryNotFound));

    /// <inheritdoc cref="IDocumentGroupDataService.GetAssortmentsDocumentsPathAsync"/>
    Task<List<IWebNamedObject>> IDocumentGroupDataService.GetMaterialsDocumentsPathAsync(
        CancellationToken cancellationToken)
        => Task.FromException<List<IWebNamedObject>>(new NotFoundException(ErrorStrings.ComponentLibraryNotFound));

    /// <inheritdoc cref="IDocumentGroupDataService.GetAssortmentsDocumentsPathAsync"/>
    Task<List<IWebNamedObject>> IDocumentGroupDataService.GetMaterialsAssortmentsDocumentsPathAsync(
        CancellationToken cancellationToken)
        => Task.FromException<List<IWebNamedObject>>(new NotFoundException(ErrorStrings.ComponentLibraryNotFound));

    /// <summary>
    /// request.ParentGroup supplies both the id and the type used to look the parent up.
    /// CreateAsync then accepts the parent only if it turns out to be a catalog or a group.
    /// </summary>
    async Task<IWebDocumentGroup> IDocumentGroupDataService.CreateAsync(ICreateDocumentGroupRequest request,
        CancellationToken cancellationToken)
        => ToModel(await CreateAsync(ToIdentifier(request.ParentGroup), request.Name, cancellationToken));

    /// <summary>
    /// Absent fields become null for Name and Description, 0 for IconCode and null for IsEntry,
    /// which are exactly the values EditAsync skips, so only supplied fields change. A supplied
    /// empty Name is skipped as well.
    /// </summary>
    async Task<IWebDocumentGroup> IDocumentGroupDataService.UpdateAsync(IUpdateDocumentGroupRequest request,
        CancellationToken cancellationToken)
        => ToModel(await EditAsync(new DocumentGroup
        {
            ObjectId = request.ObjectId,
            TypeId = IdentifiableObjectType.DocumentGroup,
            Name = request.Name.GetValueOrDefault(null!),
            Description = request.Description.GetValueOrDefault(null!),
            IconCode = request.IconCode.GetValueOrDefault(0),
            IsEntry = request.IsEntry.HasValue ? request.IsEntry.Value : null
        }, cancellationToken));

    /// <summary>
    /// Only request.ObjectId is used.
    /// </summary>
    Task IDocumentGroupDataService.DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken)
        => DeleteAsync(request.ObjectId, cancellationToken);

    #endregion
}
