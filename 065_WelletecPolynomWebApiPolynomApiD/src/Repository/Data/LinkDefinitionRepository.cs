/*
 * Serves link definitions, their groups and their comparing conditions from the session's object
 * store to the web API. Each public method runs its body through Run with the caller's
 * cancellation token. Inside, it looks objects up in Session.Objects by code, GUID, absolute code
 * or an identifier built from an ObjectId and an object type, throws a not-found exception when a
 * lookup returns null, and maps the result to a web model. Every change (create, edit, delete, add
 * or remove a qualifier) runs inside Repository.Transaction on the same Session. Paths come from
 * GetPath and are turned into contract objects by NamedList.
 */
using System.Runtime.CompilerServices;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkDefinition;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using INamedObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using ModelIf = Welletec.Polynom.Web.Api.Data.Interfaces.Models;
using WebModels = Welletec.Polynom.Web.Api.Data.Models;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
///     TT Репозиторий определений связей
/// </summary>
public class LinkDefinitionRepository : Repository<Api.Data.Classification.Link>, ILinkDefinitionDataService
{
    /// <summary>
    ///     Имя вновь созданной группы по умолчанию
    /// </summary>
    private static readonly string DefaultLinkDefGroupName = "Новая группа";

    /// <summary>
    ///     Имя нового сравнимого условия по умолчанию
    /// </summary>
    private static readonly string DefaultComparingConditionDefinitionName = "Новая условие";

    /// <summary>
    ///     Имя источника по умолчанию
    /// </summary>
    private static readonly string DefaultSourceName = "Область слева";

    /// <summary>
    ///     Имя приемника по умолчанию
    /// </summary>
    private static readonly string DefaultDestinationName = "Область справа";

    /// <summary>
    ///     Конструктор
    /// </summary>
    /// <param name="logger">Логгер</param>
    /// <param name="mapper">Маппер</param>
    /// <param name="session">Сессия</param>
    public LinkDefinitionRepository(
        ILogger<LinkDefinitionRepository> logger,
        IPolynomApiMapper mapper,
        ISession session) : base(mapper, session)
    {
        Logger = logger;
    }

    /// <summary>
    ///     Логгер
    /// </summary>
    public ILogger<LinkDefinitionRepository> Logger { get; }
    
    /// <inheritdoc />
    public async Task<ModelIf.Links.ILinkDefinition> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Guid.Parse throws FormatException for a string that is not a GUID and
            // ArgumentNullException for null, so a malformed uid fails here, before any lookup.
            var guid = Guid.Parse(uid);
            var link = Session.Objects.Get<ILinkDefinition>(guid);
        
            // A missing object becomes a not-found exception rather than a null result, so callers
            // never receive null from this method.
            if (link == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            return Map<ILinkDefinition, WebModels.Links.LinkDefinition>(link);
        }, cancellationToken);
    }
    
    /// <inheritdoc />
    public async Task<ModelIf.Links.ILinkDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Looks up by code instead of by identifier; the not-found handling below is the same
            // as in GetByUidAsync.
            var link = Session.Objects.GetByCode<ILinkDefinition>(code);
            
            if (link == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            return Map<ILinkDefinition, WebModels.Links.LinkDefinition>(link);
        }, cancellationToken);
    }

    /// <summary>
    ///     TT Получить путь до ГО
    /// </summary>
    /// <param name="linkDefGroup">ГО</param>
    /// <param name="linkDefCatalog">Каталог определений информационных связей</param>
    /// <param name="mapper">Маппер</param>
    /// <returns>Цепочка родителей</returns>
    private static List<NamedObject> GetPath(
        ILinkDefGroup linkDefGroup,
        ILinkDefCatalog linkDefCatalog,
        IPolynomApiMapper mapper)
    {
        // The group passed in is never part of the returned chain. With no parent group the chain
        // is just the catalog, wrapped in a one-element list so the list overload of the mapper
        // can be used.
        if (linkDefGroup.ParentGroup == null)
        {
            return mapper.Map(new List<IApiObject> { linkDefCatalog });
        }

        // Otherwise the chain is whatever the parent's GetPath returns, mapped as is. For a group
        // G under parent P the result is the mapping of P.GetPath(), and G itself is not added.
        return mapper.Map((linkDefGroup.ParentGroup as IBaseGroup)!.GetPath());
    }

    /// <inheritdoc />
    public async Task<ModelIf.Classification.IClassifiableObject> CreateLinkDefGroupAsync(
        string name,
        IIdentifiableObject parentLinkDefGroup,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // A null or empty name is replaced with the default group name, so the store never
            // receives an empty group name from this method.
            if (string.IsNullOrEmpty(name))
            {
                name = DefaultLinkDefGroupName;
            }

            ILinkDefGroup? linkDefGroup;

            // A null parent or an ObjectId of 0 both mean "create at the root", directly under the
            // link definition catalog.
            if (parentLinkDefGroup == null || parentLinkDefGroup.ObjectId == 0)
            {
                linkDefGroup = Repository.Transaction(Session,
                    () => Session.Objects.LinkDefCatalog.CreateLinkDefGroup(name));
            }
            else
            {
                // A non-zero parent id is always read as a link definition group; the parent's own
                // TypeId is not consulted.
                var parentGroup = Session.Objects.Get<ILinkDefGroup>(
                    CreateIdentifier(parentLinkDefGroup.ObjectId, IdentifiableObjectType.LinkDefGroup));
                
                // The parent lookup happens before any transaction opens, so an unknown parent id
                // changes nothing in the store.
                if (parentGroup == null)
                {
                    throw Exceptions.DataNotFoundException.LinkDefGroup();
                }
            
                linkDefGroup = Repository.Transaction(Session, () => parentGroup.CreateLinkDefGroup(name));
            }
            
            // The icon code and the path are filled in after the base mapping, on the same mapped
            // object, using the group returned by the transaction.
            var mappedLinkDefGroup = Map<ILinkDefGroup, WebModels.Classification.ClassifiableObject>(linkDefGroup);
            mappedLinkDefGroup.IconCode = Mapper.MapIconCode(linkDefGroup);
            // Example: a group created at the root has, if its ParentGroup is null, a Path holding
            // only the catalog entry; a group created under parent P gets P's path.
            mappedLinkDefGroup.Path = NamedList(GetPath(linkDefGroup, Session.Objects.LinkDefCatalog, Mapper));
            
            return mappedLinkDefGroup;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ModelIf.Links.ILinkDefinition> CreateLinkDefinitionAsync(
        string sourceName,
        string destinationName,
        IIdentifiableObject parentLinkDefGroup,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The group is checked before the empty names are defaulted, so an unknown group id
            // throws whatever names were given.
            var linkDefGroup = Session.Objects.Get<ILinkDefGroup>(
                CreateIdentifier(parentLinkDefGroup.ObjectId, IdentifiableObjectType.LinkDefGroup));

            if (linkDefGroup == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefGroup();
            }
            
            // Empty or null end names fall back to the default source and destination names; the
            // two are defaulted independently.
            if (string.IsNullOrEmpty(sourceName))
            {
                sourceName = DefaultSourceName;
            }
            
            if (string.IsNullOrEmpty(destinationName))
            {
                destinationName = DefaultDestinationName;
            }

            // Only the two names are supplied; the remaining arguments are passed as null, and the
            // storage type is always Persistent.
            var linkDefinition = Repository.Transaction(Session, () => linkDefGroup.CreateLinkDefinition(
                sourceName, destinationName, null, null, null, ObjectStorageType.Persistent, null, null));

            return Map<ILinkDefinition, WebModels.Links.LinkDefinition>(linkDefinition);
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task DeleteLinkDefinitionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            // The request's ObjectId is always read as a link definition id.
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(
                CreateIdentifier(request.ObjectId, IdentifiableObjectType.LinkDefinition));

            if (linkDefinition == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            // The delete runs inside a transaction on the session; the lookup and the not-found
            // check come first and write nothing.
            Repository.Transaction(Session, () => linkDefinition.Delete());
        }, cancellationToken);
    }
    
    /// <inheritdoc />
    public async Task<ModelIf.Links.ILinkDefinition> GetByLinkDefinitionEndAsync(
        IIdentifierRequest request,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The request identifies one end of a link, and the method returns the whole
            // definition that owns that end.
            var linkDefinitionEnd = Session.Objects.Get<ILinkDefinitionEnd>(
                CreateIdentifier(request.ObjectId, IdentifiableObjectType.LinkDefinitionEnd));
            
            if (linkDefinitionEnd == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinitionEnd();
            }
            
            // Only the owning Definition is mapped; nothing about the end itself is returned.
            return Map<ILinkDefinition, WebModels.Links.LinkDefinition>(linkDefinitionEnd.Definition);
        }, cancellationToken);
    }

    /// <summary>
    ///     Смаппить у <paramref name="comparingConditionDefinitionEnd" />
    ///     квалификаторы свойств
    /// </summary>
    /// <param name="comparingConditionDefinitionEnd">ОСУ</param>
    private void MapPropertyQualifiers(ModelIf.Search.IComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
    {
        // Works in place on an already mapped end: each qualifier is loaded again from the session
        // by its ObjectId and TypeId, and its extra details are filled in.
        foreach (var propertyQualifier in comparingConditionDefinitionEnd.PropertyQualifiers)
        {
            var source = Session.Objects.Get<IPropertyQualifier>(
                CreateIdentifier(propertyQualifier.ObjectId, (int)propertyQualifier.TypeId));

            // The branches are exclusive, so an object that is both a property definition and a
            // concept property source gets only PropertyDefinition set. A qualifier that is not
            // found, or is neither type, is left as mapped.
            if (source is IPropertyDefinition propertyDefinition)
            {
                // Property definitions go through the static AutoMappingProfile helper instead of
                // the generic Map used for concept property sources below.
                propertyQualifier.PropertyDefinition = AutoMappingProfile.ToPropertyDefinition(propertyDefinition);
            }
            else if (source is IConceptPropertySource conceptPropertySource)
            {
                propertyQualifier.ConceptPropertySource =
                    Map<IConceptPropertySource, WebModels.Properties.ConceptPropertySource>(conceptPropertySource);
            }
        }
    }

    /// <inheritdoc />
    public async Task<List<ModelIf.Search.IComparingConditionDefinition>> GetComparingConditionDefinitionsAsync(
        IIdentifierRequest request,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(
                CreateIdentifier(request.ObjectId, IdentifiableObjectType.LinkDefinition));

            if (linkDefinition == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            // Output order follows the order of the definition's ComparingConditionDefinitions,
            // and a definition with none gives an empty list, not an exception.
            var mappedComparingConditionDefinitions = new List<ModelIf.Search.IComparingConditionDefinition>();

            foreach (var comparingConditionDefinition in linkDefinition.ComparingConditionDefinitions)
            {
                var mappedComparingConditionDefinition =
                    Map<IComparingConditionDefinition, WebModels.Search.ComparingConditionDefinition>(comparingConditionDefinition);

                // The base mapping does not supply the qualifier details, so both ends (Source and
                // Destination) are enriched before the item is added.
                MapPropertyQualifiers(mappedComparingConditionDefinition.Source);
                MapPropertyQualifiers(mappedComparingConditionDefinition.Destination);

                mappedComparingConditionDefinitions.Add(mappedComparingConditionDefinition);
            }

            return mappedComparingConditionDefinitions;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ModelIf.Search.IComparingConditionDefinition> CreateComparingConditionDefinitionAsync(
        IIdentifiableObject request,
        string name,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(
                CreateIdentifier(request.ObjectId, IdentifiableObjectType.LinkDefinition));

            if (linkDefinition == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            // As with groups, an empty or null name is replaced with the default condition name.
            if (string.IsNullOrEmpty(name))
            {
                name = DefaultComparingConditionDefinitionName;
            }

            // The variable is reassigned inside the transaction body, so the value returned is the
            // mapping of the condition created in that transaction.
            ModelIf.Search.IComparingConditionDefinition mappedComparingConditionDefinition = new WebModels.Search.ComparingConditionDefinition();
            Repository.Transaction(
                Session,
                () =>
                {
                    // The condition is created with the given name, null for the second argument
                    // and true for the third.
                    var comparingConditionDefinition = linkDefinition.CreateComparingConditionDefinition(name, null, true);
                    // Mapping inside the transaction body reads the new object in the same
                    // transaction that created it.
                    mappedComparingConditionDefinition =
                        Map<IComparingConditionDefinition, WebModels.Search.ComparingConditionDefinition>(comparingConditionDefinition);
                });
            
            return mappedComparingConditionDefinition;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ModelIf.Search.IComparingConditionDefinition> EditComparingConditionDefinitionAsync(
        IIdentifiableObject comparingConditionDefinitionIdentifier,
        string name,
        string code,
        bool isMandatory,
        int operation,
        int options,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var comparingConditionDefinition = Session.Objects.Get<IComparingConditionDefinition>(
                CreateIdentifier(comparingConditionDefinitionIdentifier.ObjectId, IdentifiableObjectType.ComparingConditionDefinition));

            // The condition is looked up before the transaction opens, so an unknown id makes no
            // change.
            if (comparingConditionDefinition == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinition();
            }
            
            ModelIf.Search.IComparingConditionDefinition mappedComparingConditionDefinition = new WebModels.Search.ComparingConditionDefinition();
            Repository.Transaction(
                Session,
                () =>
                {
                    // All five fields are overwritten as given; unlike creation, no default is
                    // applied to an empty name or code.
                    comparingConditionDefinition.Name = name;
                    comparingConditionDefinition.Code = code;
                    comparingConditionDefinition.IsMandatory = isMandatory;
                    // Operation and options are raw integers written without checks;
                    // GetCompareOperationsMetadataAsync lists the operation and option values this
                    // condition offers.
                    comparingConditionDefinition.Operation = operation;
                    comparingConditionDefinition.Options = options;
                    
                    // The result is mapped after the assignments, inside the same transaction, so
                    // it shows the edited values.
                    mappedComparingConditionDefinition =
                        Map<IComparingConditionDefinition, WebModels.Search.ComparingConditionDefinition>(comparingConditionDefinition);
                });

            return mappedComparingConditionDefinition;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ModelIf.Search.ISearchPropertyQualifier> AddPropertyQualifierAsync(
        int comparingConditionDefinitionEndId,
        IIdentifiableObject propertyQualifierIdentifier,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The end id is a plain int and is always read as a comparing condition definition
            // end.
            var comparingConditionDefinitionEnd = Session.Objects.Get<IComparingConditionDefinitionEnd>(
                CreateIdentifier(comparingConditionDefinitionEndId, IdentifiableObjectType.ComparingConditionDefinitionEnd));

            if (comparingConditionDefinitionEnd == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinitionEnd();
            }

            // The qualifier's kind comes from the caller's TypeId, so one lookup serves every
            // qualifier type.
            var propertyQualifier = Session.Objects.Get<IPropertyQualifier>(
                CreateIdentifier(propertyQualifierIdentifier.ObjectId, (int)propertyQualifierIdentifier.TypeId));

            if (propertyQualifier == null)
            {
                throw Exceptions.DataNotFoundException.PropertyQualifier();
            }

            // The domain object decides whether the qualifier fits this end. A rejection becomes a
            // bad request before any transaction opens, so it leaves the store unchanged.
            if (!comparingConditionDefinitionEnd.CanAddPropertyQualifier(propertyQualifier))
            {
                throw Exceptions.BadRequestException.PropertyQualifierCannotBeAdded();
            }

            Repository.Transaction(
                Session,
                () =>
                {
                    comparingConditionDefinitionEnd.AddPropertyQualifier(propertyQualifier);
                });

            // The response is built by hand from the qualifier that was added. TypeId converts one
            // enum to the other through int, so both enums must use the same numbers. Id is null
            // when the qualifier does not implement IAbleToHaveId.
            var mappedPropertyQualifier = new WebModels.Search.SearchPropertyQualifier
            {
                ObjectId = propertyQualifier.ObjectId,
                TypeId = (Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)propertyQualifier.ObjectType,
                Id = (propertyQualifier as IAbleToHaveId)?.Id.ToString()
            };

            // These two checks are independent, not else-if as in MapPropertyQualifiers, so an
            // object that is both types gets both fields set.
            if (propertyQualifier is IPropertyDefinition propertyDefinition)
            {
                mappedPropertyQualifier.PropertyDefinition =
                    AutoMappingProfile.ToPropertyDefinition(propertyDefinition);
            }

            if (propertyQualifier is IConceptPropertySource conceptPropertySource)
            {
                mappedPropertyQualifier.ConceptPropertySource =
                    Map<IConceptPropertySource, WebModels.Properties.ConceptPropertySource>(conceptPropertySource);
            }
            
            return mappedPropertyQualifier;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task RemovePropertyQualifierAsync(
        int comparingConditionDefinitionEndId,
        IIdentifiableObject propertyQualifierIdentifier,
        CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var comparingConditionDefinitionEnd = Session.Objects.Get<IComparingConditionDefinitionEnd>(
                CreateIdentifier(comparingConditionDefinitionEndId, IdentifiableObjectType.ComparingConditionDefinitionEnd));

            if (comparingConditionDefinitionEnd == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinitionEnd();
            }

            var propertyQualifier = Session.Objects.Get<IPropertyQualifier>(
                CreateIdentifier(propertyQualifierIdentifier.ObjectId, (int)propertyQualifierIdentifier.TypeId));

            if (propertyQualifier == null)
            {
                throw Exceptions.DataNotFoundException.PropertyQualifier();
            }

            // A qualifier counts as attached only when both ObjectId and ObjectType match.
            // Example: ObjectId 5 of another type is not a match. SingleOrDefault throws
            // InvalidOperationException if the end holds more than one matching entry.
            var definitionPqToDelete = comparingConditionDefinitionEnd.PropertyQualifiers.SingleOrDefault(
                    x => x.ObjectId == propertyQualifier.ObjectId && x.ObjectType == propertyQualifier.ObjectType);
            // A qualifier that exists in the store but is not attached to this end is reported as
            // a bad request, not as not-found.
            if (definitionPqToDelete == null)
            {
                throw Exceptions.BadRequestException.PropertyQualifierCannotBeDeleted();
            }

            Repository.Transaction(
                Session,
                () =>
                {
                    // The qualifier loaded from the session is passed to RemovePropertyQualifier,
                    // not the matching entry found above; that entry serves only as the membership
                    // check.
                    comparingConditionDefinitionEnd.RemovePropertyQualifier(propertyQualifier);
                });
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<List<ModelIf.Metadata.ICompareOperationMetadata>> GetCompareOperationsMetadataAsync(
        IIdentifierRequest request,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var comparingConditionDefinition = Session.Objects.Get<IComparingConditionDefinition>(
                CreateIdentifier(request.ObjectId, IdentifiableObjectType.ComparingConditionDefinition));

            if (comparingConditionDefinition == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinition();
            }
            
            var compareOperationsMetadata = new List<ModelIf.Metadata.ICompareOperationMetadata>();

            // The operation metadata and the nested option metadata are copied field by field into
            // new models, keeping the source order. An operation with no options gets an empty,
            // non-null option list.
            foreach (var compareOperation in comparingConditionDefinition.Metadata.CompareOperationsMetadata)
            {
                var mappedCompareOperationMetadata = new TicketModels.CompareOperationModel
                {
                    Operation = compareOperation.Operation, IsNullValue = compareOperation.IsNullValue, DisplayName = compareOperation.DisplayName
                };

                // The list is created here so the loop below can add to it even when there are no
                // options.
                mappedCompareOperationMetadata.CompareOptionsMetadata = new List<ModelIf.Metadata.ICompareOptionMetadata>();
                
                foreach (var compareOption in compareOperation.CompareOptionsMetadata)
                {
                    var mappedCompareOptionMetadata =
                        new TicketModels.CompareOptionModel { Option = compareOption.Option, DisplayName = compareOption.DisplayName };
                    
                    mappedCompareOperationMetadata.CompareOptionsMetadata.Add(mappedCompareOptionMetadata);
                }
                
                compareOperationsMetadata.Add(mappedCompareOperationMetadata);
            }

            return compareOperationsMetadata;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task RemoveComparingConditionDefinitionAsync(
        IIdentifierRequest request,
        CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var comparingConditionDefinition = Session.Objects.Get<IComparingConditionDefinition>(
                CreateIdentifier(request.ObjectId, IdentifiableObjectType.ComparingConditionDefinition));

            if (comparingConditionDefinition == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinition();
            }

            // The condition is deleted in a transaction after the existence check. Unlike the
            // other methods, it takes its id from an IIdentifierRequest.
            Repository.Transaction(Session, () => comparingConditionDefinition.Delete());
        }, cancellationToken);
    }

    /// <inheritdoc />
    public Task<ModelIf.Links.ILinkDefinition> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
        => Run(() => (ModelIf.Links.ILinkDefinition)Map<ILinkDefinition, WebModels.Links.LinkDefinition>(
            Session.Objects.Get<ILinkDefinition>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.LinkDefinition))
            ?? throw Exceptions.DataNotFoundException.LinkDefinition()), cancellationToken);

    /// <inheritdoc />
    public Task<ModelIf.Links.ILinkDefinition> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken)
        => Run(() => (ModelIf.Links.ILinkDefinition)Map<ILinkDefinition, WebModels.Links.LinkDefinition>(
            Session.Objects.Get<ILinkDefinition>(request.AbsoluteCode) ?? throw Exceptions.DataNotFoundException.LinkDefinition()), cancellationToken);

    /// <inheritdoc />
    public Task<bool> CheckElementExistInScopeAsync(ICheckElementExistInScopeRequest request, CancellationToken cancellationToken)
        => Run(() =>
        {
            // Both request members are dereferenced with the null-forgiving operator, so the
            // request must carry a link end and a property owner. Each lookup throws its own
            // not-found exception.
            var linkDefinitionEnd = Session.Objects.Get<ILinkDefinitionEnd>(
                                        CreateIdentifier(request.LinkDefinitionEnd!.ObjectId, IdentifiableObjectType.LinkDefinitionEnd))
                                    ?? throw Exceptions.DataNotFoundException.LinkDefinitionEnd();
            // The owner's kind comes from the request's TypeId, so any property owner type can be
            // checked.
            var propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(request.PropertyOwner!.ObjectId, (int)request.PropertyOwner.TypeId))
                                ?? throw Exceptions.DataNotFoundException.PropertyOwner();
            // The answer is only whether the end's FinalScope contains the owner; a false result
            // is not an error.
            return linkDefinitionEnd.FinalScope.Contains(propertyOwner);
        }, cancellationToken);

    /// <inheritdoc />
    public Task<List<INamedObject>> GetLinkDefinitionPathAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(CreateIdentifier(request.ObjectId, IdentifiableObjectType.LinkDefinition))
                                 ?? throw Exceptions.DataNotFoundException.LinkDefinition();
            // The definition's group and the groups above it, up to the catalog.
            var group = (ILinkDefGroup)linkDefinition.OwnerBaseGroup;
            // GetPath leaves out the group it is given, so the group is appended here as the last
            // element.
            var path = GetPath(group, Session.Objects.LinkDefCatalog, Mapper);
            // The group is mapped through the list overload, and Single takes the one element that
            // mapping one input produces.
            path.Add(Mapper.Map(new List<IApiObject> { group }).Single());
            // Example: for a definition in group G whose parent is P, the result is the mapped
            // P.GetPath() followed by G.
            return NamedList(path);
        }, cancellationToken);

    /// <inheritdoc />
    public Task<List<INamedObject>> GetCompabilityConditionsByCodeAsync(string code, CancellationToken cancellationToken = default)
        => Run(() =>
        {
            // Looks up by code and returns a lightweight list: each comparing condition gives only
            // its id, its fixed comparing-condition type and its name, with no qualifier details.
            var linkDefinition = Session.Objects.GetByCode<ILinkDefinition>(code) ?? throw Exceptions.DataNotFoundException.LinkDefinition();
            return linkDefinition.ComparingConditionDefinitions
                .Select(c => (INamedObject)new Plugins.Contracts.Models.Base.NamedObject
                {
                    ObjectId = c.ObjectId, TypeId = Web.Api.Data.Interfaces.Enums.IdentifiableObjectType.ComparingConditionDefinition, Name = c.Name
                })
                .ToList();
        }, cancellationToken);

    /// <summary>
    /// Converts mapped path entries into plugin contract objects, one for each input and in the
    /// same order. TypeId is converted from one enum to the other through int, so the two enums
    /// must use the same numeric values.
    /// </summary>
    private static List<INamedObject> NamedList(IEnumerable<NamedObject> path) => path
        .Select(p => (INamedObject)new Plugins.Contracts.Models.Base.NamedObject
        {
            ObjectId = p.ObjectId, TypeId = (Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)p.TypeId, Name = p.Name
        })
        .ToList();
}
