using System.Runtime.CompilerServices;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
///     TT Репозиторий определений связей
/// </summary>
public class LinkDefinitionRepository : Repository<Api.Data.Classification.Link>, ILinkDefinitionRepository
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
    public async Task<LinkDefinition> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Guid.Parse throws FormatException on text that is not a GUID and
            // ArgumentNullException on null, before any lookup happens.
            var guid = Guid.Parse(uid);
            var link = Session.Objects.Get<ILinkDefinition>(guid);
        
            if (link == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            return Map<ILinkDefinition, LinkDefinition>(link);
        }, cancellationToken);
    }
    
    /// <inheritdoc />
    public async Task<LinkDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The lookup is by code rather than by id. A missing code gives the same not-found
            // error as a missing id.
            var link = Session.Objects.GetByCode<ILinkDefinition>(code);
            
            if (link == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            return Map<ILinkDefinition, LinkDefinition>(link);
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
        // A group with no parent sits directly in the catalog, so its path is just the catalog. A
        // nested group takes its parent's full path, which does not include the group itself.
        if (linkDefGroup.ParentGroup == null)
        {
            return mapper.Map(new List<IApiObject> { linkDefCatalog });
        }

        return mapper.Map((linkDefGroup.ParentGroup as IBaseGroup)!.GetPath());
    }

    /// <inheritdoc />
    public async Task<ClassifiableObject> CreateLinkDefGroupAsync(
        string name,
        int parentLinkDefGroupId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Only null or empty names get the default; a name of spaces is kept as given. The
            // same rule applies to the other defaulted names in this class.
            if (string.IsNullOrEmpty(name))
            {
                name = DefaultLinkDefGroupName;
            }

            ILinkDefGroup? linkDefGroup;

            // An id of zero means the group is created at the root of the catalog rather than
            // under another group.
            if (parentLinkDefGroupId == 0)
            {
                linkDefGroup = Repository.Transaction(Session,
                    () => Session.Objects.LinkDefCatalog.CreateLinkDefGroup(name));
            }
            else
            {
                var parentLinkDefGroup = Session.Objects.Get<ILinkDefGroup>(
                    CreateIdentifier(parentLinkDefGroupId, IdentifiableObjectType.LinkDefGroup));
                
                if (parentLinkDefGroup == null)
                {
                    throw Exceptions.DataNotFoundException.LinkDefGroup();
                }
            
                linkDefGroup = Repository.Transaction(Session, () => parentLinkDefGroup.CreateLinkDefGroup(name));
            }
            
            // The icon code and path are set after mapping and replace whatever the mapper put
            // there. The path is built from the group's parent chain.
            var mappedLinkDefGroup = Map<ILinkDefGroup, ClassifiableObject>(linkDefGroup);
            mappedLinkDefGroup.IconCode = Mapper.MapIconCode(linkDefGroup);
            mappedLinkDefGroup.Path = GetPath(linkDefGroup, Session.Objects.LinkDefCatalog, Mapper);
            
            return mappedLinkDefGroup;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<LinkDefinition> CreateLinkDefinitionAsync(
        string sourceName,
        string destinationName,
        int parentLinkDefGroupId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // The group is looked up before defaults are applied, so a missing group is reported
            // even when both names are empty.
            var linkDefGroup = Session.Objects.Get<ILinkDefGroup>(
                CreateIdentifier(parentLinkDefGroupId, IdentifiableObjectType.LinkDefGroup));

            if (linkDefGroup == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefGroup();
            }
            
            if (string.IsNullOrEmpty(sourceName))
            {
                sourceName = DefaultSourceName;
            }
            
            if (string.IsNullOrEmpty(destinationName))
            {
                destinationName = DefaultDestinationName;
            }

            // Both ends are named before the transaction. The definition is created under the
            // group inside it.
            var linkDefinition = Repository.Transaction(Session, () => linkDefGroup.CreateLinkDefinition(sourceName, destinationName));

            return Map<ILinkDefinition, LinkDefinition>(linkDefinition);
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task DeleteLinkDefinitionAsync(int linkDefinitionId, CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(
                CreateIdentifier(linkDefinitionId, IdentifiableObjectType.LinkDefinition));

            if (linkDefinition == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            // Deletion runs in its own transaction only after the definition is confirmed to
            // exist, so an unknown id gives not-found rather than an empty delete.
            Repository.Transaction(Session, () => linkDefinition.Delete());
        }, cancellationToken);
    }
    
    /// <inheritdoc />
    public async Task<LinkDefinition> GetByLinkDefinitionEndAsync(
        int linkDefinitionEndId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var linkDefinitionEnd = Session.Objects.Get<ILinkDefinitionEnd>(
                CreateIdentifier(linkDefinitionEndId, IdentifiableObjectType.LinkDefinitionEnd));
            
            if (linkDefinitionEnd == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinitionEnd();
            }
            
            // The definition that owns the end is returned, not the end itself.
            return Map<ILinkDefinition, LinkDefinition>(linkDefinitionEnd.Definition);
        }, cancellationToken);
    }

    /// <summary>
    ///     Смаппить у <paramref name="comparingConditionDefinitionEnd" />
    ///     квалификаторы свойств
    /// </summary>
    /// <param name="comparingConditionDefinitionEnd">ОСУ</param>
    private void MapPropertyQualifiers(ComparingConditionDefinitionEnd comparingConditionDefinitionEnd)
    {
        // The qualifiers arrive from the mapper with only their identifiers. Each one is looked up
        // again by ObjectId and TypeId to attach its full description.
        foreach (var propertyQualifier in comparingConditionDefinitionEnd.PropertyQualifiers)
        {
            var source = Session.Objects.Get<IPropertyQualifier>(
                CreateIdentifier(propertyQualifier.ObjectId, propertyQualifier.TypeId));

            // Because of the else-if, a source implementing both interfaces gets only
            // PropertyDefinition filled. A qualifier that cannot be found leaves both parts unset
            // instead of failing.
            if (source is IPropertyDefinition propertyDefinition)
            {
                propertyQualifier.PropertyDefinition = Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }
            else if (source is IConceptPropertySource conceptPropertySource)
            {
                propertyQualifier.ConceptPropertySource =
                    Map<IConceptPropertySource, ConceptPropertySource>(conceptPropertySource);
            }
        }
    }

    /// <inheritdoc />
    public async Task<List<ComparingConditionDefinition>> GetComparingConditionDefinitionsAsync(
        int linkDefinitionId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(
                CreateIdentifier(linkDefinitionId, IdentifiableObjectType.LinkDefinition));

            if (linkDefinition == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            var mappedComparingConditionDefinitions = new List<ComparingConditionDefinition>();

            foreach (var comparingConditionDefinition in linkDefinition.ComparingConditionDefinitions)
            {
                var mappedComparingConditionDefinition =
                    Map<IComparingConditionDefinition, ComparingConditionDefinition>(comparingConditionDefinition);

                // Both ends are filled separately because each end holds its own list of
                // qualifiers.
                MapPropertyQualifiers(mappedComparingConditionDefinition.Source);
                MapPropertyQualifiers(mappedComparingConditionDefinition.Destination);

                mappedComparingConditionDefinitions.Add(mappedComparingConditionDefinition);
            }

            return mappedComparingConditionDefinitions;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ComparingConditionDefinition> CreateComparingConditionDefinitionAsync(
        int linkDefinitionId,
        string name,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var linkDefinition = Session.Objects.Get<ILinkDefinition>(
                CreateIdentifier(linkDefinitionId, IdentifiableObjectType.LinkDefinition));

            if (linkDefinition == null)
            {
                throw Exceptions.DataNotFoundException.LinkDefinition();
            }

            if (string.IsNullOrEmpty(name))
            {
                name = DefaultComparingConditionDefinitionName;
            }

            var mappedComparingConditionDefinition = new ComparingConditionDefinition();
            // The result starts as an empty object and is replaced inside the transaction, so the
            // caller gets the mapping of the condition just created, taken before the transaction
            // closes. If the lambda never assigns it, the empty object is returned.
            Repository.Transaction(
                Session,
                () =>
                {
                    // The condition is created on the given link definition. The two remaining
                    // arguments are passed as fixed values here and are not taken from the caller.
                    var comparingConditionDefinition = linkDefinition.CreateComparingConditionDefinition(name, null, true);
                    mappedComparingConditionDefinition =
                        Map<IComparingConditionDefinition, ComparingConditionDefinition>(comparingConditionDefinition);
                });
            
            return mappedComparingConditionDefinition;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<ComparingConditionDefinition> EditComparingConditionDefinitionAsync(
        int comparingConditionDefinitionId,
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
                CreateIdentifier(comparingConditionDefinitionId, IdentifiableObjectType.ComparingConditionDefinition));

            if (comparingConditionDefinition == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinition();
            }
            
            var mappedComparingConditionDefinition = new ComparingConditionDefinition();
            // All five fields are assigned before mapping inside one transaction. The returned
            // object therefore shows the condition after every change, not a partly edited state.
            Repository.Transaction(
                Session,
                () =>
                {
                    comparingConditionDefinition.Name = name;
                    comparingConditionDefinition.Code = code;
                    comparingConditionDefinition.IsMandatory = isMandatory;
                    comparingConditionDefinition.Operation = operation;
                    comparingConditionDefinition.Options = options;
                    
                    mappedComparingConditionDefinition =
                        Map<IComparingConditionDefinition, ComparingConditionDefinition>(comparingConditionDefinition);
                });

            return mappedComparingConditionDefinition;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<PropertyQualifier> AddPropertyQualifierAsync(
        int comparingConditionDefinitionEndId,
        IdentifiableObject propertyQualifierIdentifier,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var comparingConditionDefinitionEnd = Session.Objects.Get<IComparingConditionDefinitionEnd>(
                CreateIdentifier(comparingConditionDefinitionEndId, IdentifiableObjectType.ComparingConditionDefinitionEnd));

            if (comparingConditionDefinitionEnd == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinitionEnd();
            }

            var propertyQualifier = Session.Objects.Get<IPropertyQualifier>(
                CreateIdentifier(propertyQualifierIdentifier.ObjectId, propertyQualifierIdentifier.TypeId));

            if (propertyQualifier == null)
            {
                throw Exceptions.DataNotFoundException.PropertyQualifier();
            }

            // The permission check runs before any transaction opens. A refused qualifier is
            // answered with a bad request and leaves the end untouched.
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

            // Mapping happens after the transaction, from the looked-up qualifier rather than from
            // the end. The two type checks below are independent, so a qualifier implementing both
            // interfaces gets both parts filled.
            var mappedPropertyQualifier = Map<IPropertyQualifier, PropertyQualifier>(propertyQualifier);

            if (propertyQualifier is IPropertyDefinition propertyDefinition)
            {
                mappedPropertyQualifier.PropertyDefinition =
                    Map<IPropertyDefinition, PropertyDefinition>(propertyDefinition);
            }

            if (propertyQualifier is IConceptPropertySource conceptPropertySource)
            {
                mappedPropertyQualifier.ConceptPropertySource =
                    Map<IConceptPropertySource, ConceptPropertySource>(conceptPropertySource);
            }
            
            return mappedPropertyQualifier;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task RemovePropertyQualifierAsync(
        int comparingConditionDefinitionEndId,
        IdentifiableObject propertyQualifierIdentifier,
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
                CreateIdentifier(propertyQualifierIdentifier.ObjectId, propertyQualifierIdentifier.TypeId));

            if (propertyQualifier == null)
            {
                throw Exceptions.DataNotFoundException.PropertyQualifier();
            }

            // The qualifier must already be on this end; matching on both ObjectId and ObjectType
            // is needed because ids alone can repeat across types. SingleOrDefault throws if the
            // end lists the same qualifier more than once.
            var definitionPqToDelete = comparingConditionDefinitionEnd.PropertyQualifiers.SingleOrDefault(
                    x => x.ObjectId == propertyQualifier.ObjectId && x.ObjectType == propertyQualifier.ObjectType);
            if (definitionPqToDelete == null)
            {
                throw Exceptions.BadRequestException.PropertyQualifierCannotBeDeleted();
            }

            Repository.Transaction(
                Session,
                () =>
                {
                    comparingConditionDefinitionEnd.RemovePropertyQualifier(propertyQualifier);
                });
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<List<CompareOperationMetadata>> GetCompareOperationsMetadataAsync(
        int comparingConditionDefinitionId,
        CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var comparingConditionDefinition = Session.Objects.Get<IComparingConditionDefinition>(
                CreateIdentifier(comparingConditionDefinitionId, IdentifiableObjectType.ComparingConditionDefinition));

            if (comparingConditionDefinition == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinition();
            }
            
            var compareOperationsMetadata = new List<CompareOperationMetadata>();

            // The operations come from the condition's metadata, not from its current settings.
            // The list is the same whichever operation the condition has chosen.
            foreach (var compareOperation in comparingConditionDefinition.Metadata.CompareOperationsMetadata)
            {
                var mappedCompareOperationMetadata = Map<ICompareOperationMetadata, CompareOperationMetadata>(compareOperation);

                // The option list is set to a new list, so it holds only the options added by the
                // loop below, in the order the metadata gives them.
                mappedCompareOperationMetadata.CompareOptionsMetadata = new List<CompareOptionMetadata>();
                
                foreach (var compareOption in compareOperation.CompareOptionsMetadata)
                {
                    var mappedCompareOptionMetadata =
                        Map<ICompareOptionMetadata, CompareOptionMetadata>(compareOption);
                    
                    mappedCompareOperationMetadata.CompareOptionsMetadata.Add(mappedCompareOptionMetadata);
                }
                
                compareOperationsMetadata.Add(mappedCompareOperationMetadata);
            }

            return compareOperationsMetadata;
        }, cancellationToken);
    }

    /// <inheritdoc />
    public async Task RemoveComparingConditionDefinitionAsync(
        int comparingConditionDefinitionId,
        CancellationToken cancellationToken = default)
    {
        await Run(() =>
        {
            var comparingConditionDefinition = Session.Objects.Get<IComparingConditionDefinition>(
                CreateIdentifier(comparingConditionDefinitionId, IdentifiableObjectType.ComparingConditionDefinition));

            if (comparingConditionDefinition == null)
            {
                throw Exceptions.DataNotFoundException.ComparingConditionDefinition();
            }

            // As with link definitions, existence is checked first and only the delete itself is
            // transactional.
            Repository.Transaction(Session, () => comparingConditionDefinition.Delete());
        }, cancellationToken);
    }
}
