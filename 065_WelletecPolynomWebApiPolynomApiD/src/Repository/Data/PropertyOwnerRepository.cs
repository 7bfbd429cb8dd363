/*
 * Serves property owners (elements, groups and multi-cataloged items) from the object session to
 * the web API. Reads look owners up by uid, location, identifier or group page and map them
 * through the mapper into PropertyOwnerContainer objects. Writes cover plain, linked, formula and
 * table values, own properties and own concepts, and run on the shared Session inside Run or
 * Repository.Transaction. The request-based members convert web identifiers with ToIdentifier,
 * call the container-based methods, and turn the result into a response through PropertyModels.
 * Value writes add the owner to the recent items and usually read the owner back for the response.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.PropertyOwner;
using IPropertyOwnerResponse = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.IPropertyOwnerResponse;
using PropertyOwnerResponse = Welletec.Polynom.Web.Api.Data.Responses.PropertyOwnerResponse;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Services;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using FluentValidation;
using FluentValidation.Results;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Core.Interfaces;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Every member works on the Session and Mapper handed to the base constructor. Lookups go through
/// CreateIdentifier and Session.Objects.Get, and the work runs inside Run or
/// Repository.Transaction.
/// </summary>
public class PropertyOwnerRepository : Repository<Property>, IPropertyOwnerDataService
{
    #region Fields

    /// <summary>
    /// Two paths cast this field to the concrete FileManagerService to get and set download names,
    /// so the injected implementation must be that type. The table cell path passes it uncast to
    /// AblePropertyHelper.
    /// </summary>
    private readonly IFileManagerService _fileManagerService;

    #endregion

    #region Properties

    public ILogger<PropertyOwnerRepository> Logger { get; }
    /// <summary>
    /// Value assignment, linked and formula assignment, enum completion and formula conversion are
    /// all delegated to this concrete repository.
    /// </summary>
    public PropertyRepository PropertyRepository { get; }

    /// <summary>
    /// Write paths add the edited owner here so it appears among the recent items.
    /// </summary>
    public IRecentItemDataService RecentItemRepository { get; }

    #endregion

    #region .ctor

    public PropertyOwnerRepository(ILogger<PropertyOwnerRepository> logger,
                                   IPolynomApiMapper mapper,
                                   ISession session,
                                   IPropertyDataService propertyRepository,
                                   IRecentItemDataService recentItemRepository,
                                   IFileManagerService fileManagerService)
        : base(mapper, session)
    {
        Logger = logger;
        // The cast needs the injected IPropertyDataService to be a PropertyRepository; any other
        // implementation throws InvalidCastException when this repository is constructed.
        PropertyRepository = (PropertyRepository)propertyRepository;
        _fileManagerService = fileManagerService;
        RecentItemRepository = recentItemRepository;
    }

    #endregion

    #region IPropertyOwnerRepository Members

    /// <summary>
    /// Guid.Parse throws FormatException on a uid that is not a GUID. An unknown id throws
    /// DataNotFoundException here, while the location and identifier lookups below return an empty
    /// container. The single owner is wrapped in a list because the mapper overload used here takes
    /// a list.
    /// </summary>
    public async Task<PropertyOwnerContainer> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var id = Guid.Parse(uid);
            var obj = Session.Objects.Get<IPropertyOwner>(id);

            if (obj is null)
            {
                throw new DataNotFoundException();
            }

            return Mapper.Map(new List<IPropertyOwner>
            {
                obj
            });
        }, cancellationToken);
    }

    public async Task<PropertyOwnerContainer> GetByLocationAsync(string location, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // A location that resolves to nothing and one that resolves to an object that is not
            // an IPropertyOwner are treated alike: both give an empty container.
            if (Session.Objects.Locate(location) is not IPropertyOwner obj)
            {
                return new PropertyOwnerContainer();
            }

            return Mapper.Map(new List<IPropertyOwner>
            {
                obj
            });
        }, cancellationToken);
    }

    /// <summary>
    /// A missing owner gives an empty container, not an exception. A multi-cataloged item does not
    /// answer for itself: its GroupPropertyOwner is mapped in its place, so the caller sees the
    /// group owner's properties.
    /// </summary>
    public async Task<PropertyOwnerContainer> GetPropertiesAsync(IdentifiableObject propertyOwner, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var obj = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner));

            if (obj is null)
            {
                return new PropertyOwnerContainer();
            }

            var list = new List<IPropertyOwner>();

            if (obj is IMultiCatalogedItem multiCatalogedItem)
            {
                list.Add(multiCatalogedItem.GroupPropertyOwner);
            }
            else
            {
                list.Add(obj);
            }

            return Mapper.Map(list);
        }, cancellationToken);
    }

    /// <summary>
    /// Applies the same multi-cataloged substitution as GetPropertiesAsync. It then hands the owner
    /// and the definition identifier to the two-argument mapper overload. The cast makes the group
    /// owner go through that same IPropertyOwner overload.
    /// </summary>
    public async Task<PropertyOwnerContainer> GetPropertyAsync(IdentifiableObject propertyOwner, IdentifiableObject propertyDefinition,
                                                               CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var obj = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner));

            if (obj is null)
            {
                return new PropertyOwnerContainer();
            }

            if (obj is IMultiCatalogedItem multiCatalogedItem)
            {
                return Mapper.Map((IPropertyOwner)multiCatalogedItem.GroupPropertyOwner, CreateIdentifier(propertyDefinition));
            }

            return Mapper.Map(obj, CreateIdentifier(propertyDefinition));

        }, cancellationToken);
    }

    /// <summary>
    /// The int group id becomes a Group identifier, and a missing group throws. An empty group
    /// returns a default PaginatedList that carries no count or page data. Otherwise the selected
    /// elements are mapped one by one into separate containers, in the group's order.
    /// </summary>
    public async Task<PaginatedList<PropertyOwnerContainer>> GetPageElementsAsync(int elementGroupId, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            var elementGroup = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId, IdentifiableObjectType.Group));

            if (elementGroup == null)
            {
                throw new DataNotFoundException();
            }

            int totalCount = elementGroup.Elements.Count;

            if (totalCount == 0)
            {
                return new PaginatedList<PropertyOwnerContainer>();
            }

            IReadOnlyList<IElement> list;

            if (pageSize > 0 && pageNumber > 0)
            {
                var skip = pageSize * (pageNumber - 1);
                // A full page takes pageSize items; only the last page takes fewer. Example: 25
                // elements, pageSize 10, pageNumber 3 gives skip 20 and take 5. A page that starts
                // past the end (pageNumber 4 gives skip 30) makes take negative, and GetRange
                // rejects that, so such a page is returned as an empty list.
                var take = pageSize * pageNumber > totalCount ? totalCount - skip : pageSize;

                list = skip >= totalCount ? new List<IElement>() : elementGroup.Elements.GetRange(skip, take);
            }
            else
            {
                // A pageSize or pageNumber of zero or less turns paging off, and every element of
                // the group is returned.
                list = elementGroup.Elements.ToList();
            }
         
            var container = new List<PropertyOwnerContainer>();

            foreach (var item in list)
            {
                // Each element gets a container of its own; GetByGroupAsync later merges these
                // per-element containers.
                var obj = new List<IPropertyOwner> { item };

                var owner = Mapper.Map(obj);

                container.Add(owner);
            }

            // There is a next page only while elements remain past this page. With 25 elements and
            // pageSize 10, page 2 gives 25 > 20, which is true, and page 3 gives 25 > 30, which is
            // false. With paging off it is always false.
            bool hasNextPage = pageSize > 0 && pageNumber > 0 && totalCount > pageSize * pageNumber;

            return new PaginatedList<PropertyOwnerContainer>(container, totalCount, pageNumber, pageSize, hasNextPage);

        }, cancellationToken);
    }

    /// <summary>
    /// The owner is looked up and the applicability rule checked before anything is written. All
    /// values and the recent item are then committed together, and file names are attached once the
    /// commit has succeeded.
    /// </summary>
    public async Task SetPropertyValuesAsync(AblePropertyValues values, List<PropertyValueItem> properties,
                                             IdentifiableObject propertyOwner, CancellationToken cancellationToken = default)
    {
        var propertyOwnerObj = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner));
        // Validation runs before the transaction, so a save that is rejected never opens one.
        ValidateGroupApplicability(values, properties, propertyOwnerObj);

        // The transaction is managed by hand here rather than through Repository.Transaction
        // because the per-property assignments are awaited inside it.
        var transaction = Session.Objects.StartTransaction();

        try
        {
            foreach (var item in properties)
            {
                await PropertyRepository.AssignPropertyValue(values, propertyOwner, item.Definition!, item.Value, item.Contract, true);
            }

            await RecentItemRepository.AddRecentItem(PropertyModels.ToId(propertyOwner)!, cancellationToken);

            transaction.Commit();
        }
        catch (Exception)
        {
            // Any failure rolls back every assignment made so far, including the recent item. The
            // bare throw keeps the original exception and its stack trace.
            transaction.Rollback();

            throw;
        }

        // This pass runs after the commit and outside the transaction. It only handles items whose
        // definition type is Property or PropertyDefinition.
        foreach (var prop in properties.Where(x => x.Definition?.TypeId == IdentifiableObjectType.Property || x.Definition?.TypeId == IdentifiableObjectType.PropertyDefinition))
        {
            // A PropertyDefinition item without a value is skipped. A Property item goes on even
            // with a null value, and then a null object id is passed to GetTemporaryFileName.
            if (prop.Definition?.TypeId == IdentifiableObjectType.PropertyDefinition && prop.Value is null)
            {
                continue;
            }

            // The temporary file name is found from the submitted values, keyed by definition type
            // and value object id; an empty result means no file was sent for this property.
            var name = AblePropertyHelper.GetTemporaryFileName(values, prop.Definition?.TypeId, prop.Value?.ObjectId);

            var definition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(prop.Definition ?? new IdentifiableObject()));
            // The match uses == on interface types, which is reference equality, so it relies on
            // the session returning the same definition instance that the owner's property holds.
            var property = propertyOwnerObj.Properties.FirstOrDefault(p => p.Definition == definition);

            if (string.IsNullOrEmpty(name))
            {
                continue;
            }

            await ((FileManagerService)_fileManagerService).SetDownloadPropertyNameAsync(property!, name, cancellationToken);
        }
    }

    /// <summary>
    /// Works in two steps. First, inside a transaction, it finds the owner's link property for the
    /// given definition and reads the definition behind its contract property source. Then it reads
    /// that definition's property from the linked element. Unlike GetPropertyAsync, a missing owner
    /// or link property throws here.
    /// </summary>
    public async Task<PropertyOwnerContainer> GetLinkedPropertyPreviewAsync(IdentifiableObject propertyOwner, IdentifiableObject linkedElement,
                                                                            IdentifiableObject propertyDefinition, CancellationToken cancellationToken = default)
    {
        var linkedElementPropertyDefinition = IdentifiableObject.DefaultObject;

        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                var obj = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner)) ?? throw DataNotFoundException.PropertyOwner();
                // The property is matched on object id and on TypeId cast numerically to
                // ObjectType, so the two enums must share numeric values for the match to hold.
                var linkProperty = obj.Properties.FirstOrDefault(p => p.Definition.ObjectId == propertyDefinition.ObjectId && p.Definition.ObjectType == (ObjectType)propertyDefinition.TypeId) ?? throw DataNotFoundException.Property();
                var definition = linkProperty.ContractPropertySource.GetPropertyDefinition();

                // The captured variable starts as DefaultObject and is only replaced when the
                // whole lookup succeeds; on failure the exception propagates, and the default
                // never reaches the second step.
                linkedElementPropertyDefinition = IdentifiableObject.Create(definition.ObjectId, (IdentifiableObjectType)definition.ObjectType);
            }, cancellationToken);
        }, cancellationToken);

        // This lookup runs after the transaction, and it returns an empty container if the linked
        // element does not exist.
        var dto = await GetPropertyAsync(linkedElement, linkedElementPropertyDefinition, cancellationToken);

        return dto;
    }

    /// <summary>
    /// Task.Run moves the synchronous session work off the caller's thread. All assignments share
    /// one Repository.Transaction.
    /// </summary>
    public async Task SetLinkedPropertyValuesAsync(List<LinkedPropertyValueItem> properties, IdentifiableObject propertyOwner, CancellationToken cancellationToken = default)
    {
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                foreach (var property in properties)
                {
                    PropertyRepository.AssignLinkedPropertyValue(property.LinkedProperty, propertyOwner, property.Definition!, property.Contract);
                }

                RecentItemRepository.AddRecentItem(PropertyModels.ToId(propertyOwner)!, cancellationToken);

            }, cancellationToken);
        }, cancellationToken);
    }

    /// <summary>
    /// The formulas are assigned first and the owner is evaluated once for the whole batch, inside
    /// the same transaction, so computed values reflect the new formulas when it commits.
    /// </summary>
    public async Task SetFormulaPropertyValuesAsync(List<FormulaPropertyValueItem> properties, IdentifiableObject propertyOwner, CancellationToken cancellationToken = default)
    {
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                foreach (var property in properties)
                {
                    PropertyRepository.AssignFormulaPropertyValue(property.PropertyFormulaInfo, propertyOwner, property.Definition!, property.Contract);
                }

                var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner));

                RecentItemRepository.AddRecentItem(PropertyModels.ToId(propertyOwner)!, cancellationToken);
                owner.Evaluate();
            }, cancellationToken);
        }, cancellationToken);
    }

    /// <summary>
    /// For each element of the group, its properties are evaluated before the element itself. The
    /// whole group is handled in a single transaction.
    /// </summary>
    public async Task ReevaluateGroupFormulasAsync(IdentifiableObject groupIdentifier, CancellationToken cancellationToken = default)
    {
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                var group = Session.Objects.Get<IGroup>(CreateIdentifier(groupIdentifier));

                foreach (var element in group.Elements)
                {
                    foreach (var property in element.Properties)
                    {
                        property.Evaluate();
                    }

                    element.Evaluate();
                }
            }, cancellationToken);
        }, cancellationToken);
    }

    /// <summary>
    /// Applies the same property-then-element evaluation to one element, then reads the element
    /// back after the transaction so the response shows the recomputed values.
    /// </summary>
    public async Task<PropertyOwnerContainer> ReevaluateElementFormulasAsync(IdentifiableObject elementIdentifier, CancellationToken cancellationToken = default)
    {
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                var element = Session.Objects.Get<IElement>(CreateIdentifier(elementIdentifier));

                foreach (var property in element.Properties)
                {
                    property.Evaluate();
                }

                element.Evaluate();
            }, cancellationToken);
        }, cancellationToken);

        return await GetPropertiesAsync(elementIdentifier, cancellationToken);
    }

    /// <summary>
    /// Clears the property's formula and turns UsePropertyValue off, then evaluates the property.
    /// Single throws InvalidOperationException when no property, or more than one, matches the
    /// definition's id and type. The argument order is definition, then owner, which is the reverse
    /// of GetPropertyAsync.
    /// </summary>
    public async Task<PropertyOwnerContainer> SetExternalFormulaAsync(IdentifiableObject propertyDefinition, IdentifiableObject propertyOwner, CancellationToken cancellationToken = default)
    {
        await Task.Run(() =>
        {
            Repository.Transaction(Session, () =>
            {
                var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner));

                var property = owner.Properties.Single(x => x.Definition.ObjectId == propertyDefinition.ObjectId && x.Definition.ObjectType == (ObjectType)propertyDefinition.TypeId);
                property.EvaluationPropertyInfo.Formula = null;
                property.EvaluationPropertyInfo.UsePropertyValue = false;

                property.Evaluate();
            }, cancellationToken);
        }, cancellationToken);

        return await GetPropertyAsync(propertyOwner, propertyDefinition, cancellationToken);
    }

    #endregion

    #region Private

    private void ValidateGroupApplicability(AblePropertyValues values, List<PropertyValueItem> properties, IPropertyOwner propertyOwner)
    {
        // The check applies only when the current user has the ViewApplicableOnly option on;
        // otherwise every save passes.
        if (!Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly)
        {
            return;
        }

        var applicableDefinition = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Applicability);
        var applicabilityMethodConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Applicability);

        foreach (var propertyValueItem in properties)
        {
            // The item's definition is resolved as a property definition or as a property,
            // depending on its type id, and an empty identifier stands in for a null definition.
            // An unresolved object gives a null identifier, which never equals the applicability
            // identifier below.
            var identifier = propertyValueItem.Definition?.TypeId == IdentifiableObjectType.PropertyDefinition
                ? Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyValueItem.Definition))?.Identifier
                : Session.Objects.Get<IProperty>(
                CreateIdentifier(propertyValueItem.Definition ?? new IdentifiableObject()))?.Identifier;

            var propertyContract = Session.Objects.Get<IContract>(CreateIdentifier(propertyValueItem.Contract ?? new IdentifiableObject())) as IConcept;

            // A contract that is missing, or is not an IConcept, gives null here, and ?? true then
            // treats the item as an applicability property, so the check still applies.
            var isApplicabilityProperty = propertyContract?.IsKindOf(applicabilityMethodConcept) ?? true;

            // Skip not applicability properties checking for method property
            if (!isApplicabilityProperty)
            {
                continue;
            }

            // Only the known applicability property definition is checked; items for any other
            // property are skipped.
            if (!applicableDefinition.Identifier.Equals(identifier))
            {
                continue;
            }

            // The submitted enum values are searched for the one whose object id equals the item's
            // value id; the result is null when none matches.
            string? value = values.EnumProperties
                .FirstOrDefault(x => x.ObjectId == propertyValueItem.Value?.ObjectId)?.Value;

            // The save is refused only when the enum text equals this fixed value and the owner is
            // a group; for elements, or for a null owner, the pattern fails and the save goes on.
            if (value == "Запрещен к применению" && propertyOwner is IBaseGroup)
            {
                throw new BadRequestException("Сохраняемая группа запрещена к применению и включен фильтр \"Показывать только разрешенные к применению\". Выключите фильтр для отображения группы.");
            }
        }
    }

    /// <summary>
    /// For Element and Group, the image is the owner's TileImage. For MultiCatalogedItem it is
    /// taken from its GroupPropertyOwner, and any other type returns null. A missing object throws.
    /// The image bytes come back as a data URI in the form data:{mimeType};base64,{payload}, where
    /// the MIME type is detected from the bytes.
    /// </summary>
    public async Task<string?> GetTileImage(IdentifiableObject propertyOwnerIdentifier, CancellationToken cancellationToken)
    {
        return await Run(() =>
        {
            IImagePropertyValue? image;

            switch (propertyOwnerIdentifier.TypeId)
            {
                case IdentifiableObjectType.Element:
                case IdentifiableObjectType.Group:
                {
                    var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwnerIdentifier.ObjectId, propertyOwnerIdentifier.TypeId));

                    if (owner is null)
                    {
                        throw DataNotFoundException.PropertyOwner();
                    }

                    image = owner.TileImage;
                    break;
                }
                case IdentifiableObjectType.MultiCatalogedItem:
                {
                    var elem = Session.Objects.Get<IMultiCatalogedItem>(CreateIdentifier(propertyOwnerIdentifier.ObjectId, propertyOwnerIdentifier.TypeId));

                    if (elem is null)
                    {
                        throw DataNotFoundException.PropertyOwner();
                    }

                    image = elem.GroupPropertyOwner.TileImage;
                    break;
                }
                default:
                    return null;
            }

            if (image is null)
            {
                return null;
            }

            var value = image.Value;
            var mimeType = MimeTypeTools.GetMimeType(value);

            var base64ImageString = $"data:{mimeType};base64,{Convert.ToBase64String(value)}";

            return base64ImageString;
        }, cancellationToken);
    }

    /// <summary>
    /// Unlike the other reads, the lookups here run directly rather than inside Run. The owner, the
    /// definition and the property each throw their own DataNotFoundException. The property search
    /// also covers dynamic properties, which the owner's Properties list used elsewhere may not
    /// include.
    /// </summary>
    public async Task<string?> GetBinaryContentFileNameAsync(IdentifiableObject? propertyOwner, IdentifiableObject? propertyDefinition, CancellationToken cancellationToken = default)
    {
        var objPropertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(propertyOwner));

        if (objPropertyOwner is null)
        {
            throw DataNotFoundException.PropertyOwner();
        }

        var sourcePropertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(propertyDefinition));

        if (sourcePropertyDefinition is null)
        {
            throw DataNotFoundException.PropertyDefinition();
        }
          
        var property = objPropertyOwner.GetProperties(PropertyCollectionOptions.Default | PropertyCollectionOptions.DynamicProperties).FirstOrDefault(x => x.Definition == sourcePropertyDefinition);

        if (property is null)
        {
            throw DataNotFoundException.Property();
        }

        return await ((FileManagerService)_fileManagerService).GetDownloadPropertyNameAsync(property, cancellationToken);
    }

    #endregion

    #region IPropertyOwnerDataService

    /// <summary>
    /// A null conversion result becomes an empty IdentifiableObject, so downstream lookups receive
    /// an empty identifier instead of null.
    /// </summary>
    private static IdentifiableObject ToIdentifier(IWebIdentifiable? identifier) => PropertyModels.ToOldId(identifier) ?? new IdentifiableObject();

    private static PropertyOwnerResponse ToResponse(PropertyOwnerContainer container) => PropertyModels.ToResponse(container);

    /// <inheritdoc />
    public async Task<IPropertyOwnerResponse> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
        => ToResponse(await GetPropertiesAsync(ToIdentifier(request), cancellationToken));

    /// <inheritdoc />
    public async Task<IPropertyOwnerResponse> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default)
        => ToResponse(await GetByUidAsync(request.Id, cancellationToken));

    /// <summary>
    /// Implemented explicitly because the public GetByLocationAsync already takes the same
    /// parameters and returns a container, and C# cannot overload on return type alone.
    /// </summary>
    async Task<IPropertyOwnerResponse> IPropertyOwnerDataService.GetByLocationAsync(string location, CancellationToken cancellationToken)
        => ToResponse(await GetByLocationAsync(location, cancellationToken));

    /// <inheritdoc />
    public async Task<IPropertyResponse> GetPropertyAsync(IGetPropertyRequest request, CancellationToken cancellationToken = default)
        => PropertyModels.Fill(new PropertyResponse(), await GetPropertyAsync(ToIdentifier(request.Owner), ToIdentifier(request.Definition), cancellationToken));

    /// <inheritdoc />
    public async Task<IPropertyOwnerResponse> GetPropertiesAsync(IGetPropertiesRequest request, CancellationToken cancellationToken = default)
        => ToResponse(await GetPropertiesAsync(ToIdentifier(request.Owner), cancellationToken));

    /// <inheritdoc />
    public async Task<IGetPropertiesByGroupResponse> GetByGroupAsync(IGetPropertiesByGroupRequest request, CancellationToken cancellationToken = default)
    {
        // The page holds one container per element; these are folded into one merged container so
        // that shared data is sent once.
        var page = await GetPageElementsAsync(request.ParentGroup.ObjectId, request.PageNumber, request.PageSize, cancellationToken);

        // The owners of the page share one set of contracts, values and definitions.
        var merged = new PropertyOwnerContainer();
        // A page with null Items contributes nothing, so the response carries only the page
        // figures.
        foreach (var container in page.Items ?? [])
        {
            merged.Items.AddRange(container.Items);
            // Contracts are deduplicated by Identifier, and the first occurrence is kept. If
            // owners A and B both realize contract X, X is added once.
            merged.Contracts.AddRange(container.Contracts.Where(c => merged.Contracts.All(m => !m.Identifier.Equals(c.Identifier))));
            // Values and definitions are gathered from every matching collection property by AllOf
            // and added one by one through each target collection's Add.
            foreach (var value in AllOf<PropertyValueData>(container.Values))
                merged.Values.Add(value);
            foreach (var definition in AllOf<Welletec.Polynom.Web.Api.Data.Definition.PropertyDefinition>(container.Definitions))
                merged.Definitions.Add(definition);
            foreach (var entity in container.MeasureEntities.Entities)
                merged.MeasureEntities.Add(entity);
            // Measure units are deduplicated by Identifier in the same way as contracts.
            merged.MeasureUnits.Units.AddRange(container.MeasureUnits.Units.Where(u => merged.MeasureUnits.Units.All(m => !m.Identifier.Equals(u.Identifier))));
        }

        var response = ToResponse(merged);
        // Items are reduced to owner references. The shared contracts, values, definitions and
        // measures come from the response built from the merged container.
        return new GetPropertiesByGroupResponse
        {
            Items = merged.Items.Select(PropertyModels.ToOwnerRef).ToList(),
            AllContracts = response.AllContracts,
            Values = response.Values,
            Definitions = response.Definitions,
            MeasureEntities = response.MeasureEntities,
            MeasureUnits = response.MeasureUnits,
            PageNumber = page.PageNumber,
            PageSize = page.PageSize,
            TotalCount = page.TotalCount,
            TotalPages = page.TotalPages
        };
    }

    /// <summary>
    /// Uses reflection over the public properties of the source's runtime type. It takes every
    /// property whose type is assignable to IEnumerable&lt;T&gt; and concatenates their contents,
    /// with a null value counting as empty. For example, two such list properties holding 3 and 2
    /// items yield 5 items.
    /// </summary>
    private static IEnumerable<T> AllOf<T>(object source)
        => source.GetType().GetProperties()
            .Where(p => typeof(IEnumerable<T>).IsAssignableFrom(p.PropertyType))
            .SelectMany(p => (IEnumerable<T>?)p.GetValue(source) ?? []);

    /// <inheritdoc />
    public async Task Realizes(IRealizesRequest request, CancellationToken cancellationToken)
        => await AddManyOwnConceptsAsync(request.Owner,
            request.Concepts.Where(c => c.Identifier.HasValue).Select(c => c.Identifier.Value), cancellationToken);

    /// <inheritdoc />
    public async Task<IPropertyValueContainer> GetLinkedPropertyPreviewAsync(IGetLinkedPropertyRequest request, CancellationToken cancellationToken = default)
        => ToResponse(await GetLinkedPropertyPreviewAsync(ToIdentifier(request.Owner), ToIdentifier(request.LinkedElement), ToIdentifier(request.Definition), cancellationToken));

    /// <inheritdoc />
    public async Task<string> GetTileImage(IIdentifierRequest request, CancellationToken cancellationToken = default)
        => (await GetTileImage(ToIdentifier(request), cancellationToken))!;

    /// <inheritdoc />
    public async Task<string> GetBinaryContentFileNameAsync(IGetPropertyRequest request, CancellationToken cancellationToken = default)
        => (await GetBinaryContentFileNameAsync(ToIdentifier(request.Owner), ToIdentifier(request.Definition), cancellationToken))!;

    /// <inheritdoc />
    public Task ReevaluateGroupFormulasAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        => ReevaluateGroupFormulasAsync(ToIdentifier(request), cancellationToken);

    /// <inheritdoc />
    public async Task<IPropertyOwnerResponse> ReevaluateElementFormulasAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        => ToResponse(await ReevaluateElementFormulasAsync(ToIdentifier(request), cancellationToken));

    /// <summary>
    /// The table value of the owner's property of the given definition.
    /// </summary>
    private ITablePropertyValue GetTableValue(IWebIdentifiable owner, IWebIdentifiable definition)
    {
        var propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(ToIdentifier(owner))) ?? throw DataNotFoundException.PropertyOwner();
        var propertyDefinition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(ToIdentifier(definition))) ?? throw DataNotFoundException.PropertyDefinition();
        var property = propertyOwner.Properties.FirstOrDefault(p => p.Definition == propertyDefinition) ?? throw DataNotFoundException.Property();
        // A property whose value is not a table is reported as a bad request rather than as not
        // found.
        return property.Value as ITablePropertyValue ?? throw BadRequestException.IncorrectPropertyDefinitionType();
    }

    /// <inheritdoc />
    public Task AddTableRowAsync(IAddTablePropertyRowRequest request, CancellationToken cancellationToken = default)
        => Run(() => Repository.Transaction(Session, () => { GetTableValue(request.Owner, request.Definition).AddRow(); }), cancellationToken);

    /// <inheritdoc />
    public Task RemoveTableRowAsync(IRemoveTablePropertyRowRequest request, CancellationToken cancellationToken = default)
        => Run(() => Repository.Transaction(Session, () =>
        {
            // TargetRow is a zero-based index into the current rows; an index out of range gives
            // null, which is reported as not found.
            var row = GetTableValue(request.Owner, request.Definition).Rows.ElementAtOrDefault(request.TargetRow) ?? throw DataNotFoundException.Property();
            row.Delete();
        }), cancellationToken);

    /// <inheritdoc />
    public Task ReplaceTableRowAsync(IReplaceTablePropertyRowRequest request, CancellationToken cancellationToken = default)
        => Run(() => Repository.Transaction(Session, () =>
        {
            var row = GetTableValue(request.Owner, request.Definition).Rows.ElementAtOrDefault(request.TargetRow) ?? throw DataNotFoundException.Property();
            // The row is moved by assigning its Position; the rows are not re-sorted here.
            row.Position = request.NewPosition;
        }), cancellationToken);

    /// <inheritdoc />
    public async Task<ISetPropertyValuesResponse> SetPropertyValuesAsync(ISetPropertyValuesRequest request, CancellationToken cancellationToken = default)
    {
        // The steps run in order: add concepts, remove concepts, remove own and dynamic
        // properties, then save values. Each step has its own transaction, so a failure in a later
        // step leaves the earlier steps committed.
        var owner = ToIdentifier(request.Owner);

        if (request.AddedOwnConcepts?.Count > 0)
            await AddManyOwnConceptsAsync(request.Owner, request.AddedOwnConcepts, cancellationToken);
        if (request.DeletedOwnConcepts?.Count > 0)
            await RemoveManyOwnConceptsAsync(request.Owner, request.DeletedOwnConcepts, cancellationToken);
        // Deleted own and deleted dynamic properties go through the same DeleteOwnProperty path,
        // so they are removed together.
        var deletedProperties = (request.DeletedOwnProperties ?? []).Concat(request.DeletedDynamicProperties ?? []).ToList();
        if (deletedProperties.Count > 0)
            await RemoveManyOwnPropertiesAsync(request.Owner, deletedProperties, cancellationToken);

        // The null-forgiving operators assume every submitted value, contract and definition
        // converts to an old identifier.
        var properties = (request.Properties ?? []).Select(p => new PropertyValueItem
        {
            Value = PropertyModels.ToOldId(p.Value)!,
            Contract = PropertyModels.ToOldId(p.Contract)!,
            Definition = PropertyModels.ToOldId(p.Definition)!
        }).ToList();
        var values = PropertyModels.ToOldValues(request.Values);
        // Enum items are completed in the converted values before saving, one call per property
        // item.
        foreach (var item in properties)
            PropertyRepository.CompleteEnumItems(values, item.Definition, item.Value);
        await SetPropertyValuesAsync(values, properties, owner, cancellationToken);

        // The owner is read back after the save, so the response reflects the committed values.
        return PropertyModels.Fill(new SetPropertyValuesResponse(), await GetPropertiesAsync(owner, cancellationToken));
    }

    /// <inheritdoc />
    public async Task SetTablePropertyValuesAsync(ISetTablePropertyValuesRequest request, CancellationToken cancellationToken = default)
    {
        var values = PropertyModels.ToOldValues(request.Values);
        var owner = ToIdentifier(request.Owner);
        var definition = ToIdentifier(request.Definition);

        await Run(() => Repository.Transaction(Session, () =>
        {
            var table = GetTableValue(request.Owner, request.Definition);
            // The table definition is passed with each cell because row values belong to the table
            // definition.
            var tableDefinition = Session.Objects.Get<ITablePropertyDefinition>(CreateIdentifier(definition));
            // Snapshots of the columns and rows let each cell address its row and column by
            // zero-based index.
            var columns = table.Columns.ToList();
            var rows = table.Rows.ToList();

            // Each cell is the property of its row whose definition is the column's; a row's values
            // belong to the table definition (a row has no concepts).
            foreach (var cell in request.Cells ?? [])
            {
                // A cell whose row or column index is out of range stops the loop with a not-found
                // exception.
                var row = rows.ElementAtOrDefault(cell.Row) ?? throw DataNotFoundException.Property();
                var column = columns.ElementAtOrDefault(cell.Column) ?? throw DataNotFoundException.Property();
                var cellDefinition = column.TablePropertyDefinitionColumn.GetPropertyDefinition();
                // The helper is async but the transaction body is synchronous, so it is blocked
                // on. GetAwaiter().GetResult() rethrows the helper's own exception rather than an
                // AggregateException.
                row.AssignPropertyValue(cellDefinition, tableDefinition, AblePropertyHelper.GetPropertyValueDataAsync(Session, _fileManagerService, values,
                    cellDefinition, PropertyModels.ToOldId(cell.Value)?.ObjectId).GetAwaiter().GetResult());
            }
        }), cancellationToken);

        // As for linked and formula values, the recent list is not awaited: an owner that cannot be recent keeps its values.
        _ = RecentItemRepository.AddRecentItem(PropertyModels.ToId(owner)!, cancellationToken);
    }

    /// <inheritdoc />
    public Task SetLinkedPropertyValuesAsync(ISetLinkedPropertyValuesRequest request, CancellationToken cancellationToken = default)
        => SetLinkedPropertyValuesAsync((request.Properties ?? []).Select(p => new LinkedPropertyValueItem
        {
            LinkedProperty = PropertyModels.ToOldId(p.LinkedProperty)!,
            Contract = PropertyModels.ToOldId(p.Contract)!,
            Definition = PropertyModels.ToOldId(p.Definition)!
        }).ToList(), ToIdentifier(request.Owner), cancellationToken);

    /// <inheritdoc />
    public Task SetFormulaPropertyValuesAsync(ISetFormulaPropertyValueRequest request, CancellationToken cancellationToken = default)
        => SetFormulaPropertyValuesAsync((request.Properties ?? []).Select(p => new FormulaPropertyValueItem
        {
            PropertyFormulaInfo = PropertyRepository.ToFormulaInfo(p.PropertyFormulaInfo),
            Contract = PropertyModels.ToOldId(p.Contract)!,
            Definition = PropertyModels.ToOldId(p.Definition)!
        }).ToList(), ToIdentifier(request.Owner), cancellationToken);

    /// <inheritdoc />
    public async Task<IPropertyResponse> SetExternalFormulaAsync(ISetExternalFormulaRequest request, CancellationToken cancellationToken = default)
        => PropertyModels.Fill(new PropertyResponse(), await SetExternalFormulaAsync(ToIdentifier(request.Definition), ToIdentifier(request.Owner), cancellationToken));

    /// <inheritdoc />
    public Task RemoveManyOwnPropertiesAsync(IRemoveManyOwnPropertiesRequest request, CancellationToken cancellationToken)
        => RemoveManyOwnPropertiesAsync(request.Owner, request.Identifiers, cancellationToken);

    /// <inheritdoc />
    public Task AddManyOwnPropertiesAsync(IAddManyToRequest request, CancellationToken cancellationToken)
        => Run(() => Repository.Transaction(Session, () =>
        {
            // ToList resolves every definition before CreateOwnProperties runs, so one unknown
            // definition throws before any property is created.
            var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(ToIdentifier(request.Owner))) ?? throw DataNotFoundException.PropertyOwner();
            owner.CreateOwnProperties((request.Items ?? []).Select(i =>
                Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(ToIdentifier(i))) ?? throw DataNotFoundException.PropertyDefinition()).ToList());
        }), cancellationToken);

    /// <inheritdoc />
    public Task RemoveManyOwnConceptsAsync(IRemoveManyOwnConceptsRequest request, CancellationToken cancellationToken)
        => RemoveManyOwnConceptsAsync(request.Owner, request.Identifiers, cancellationToken);

    /// <inheritdoc />
    public Task AddManyOwnConceptsAsync(IAddManyToRequest request, CancellationToken cancellationToken)
        => AddManyOwnConceptsAsync(request.Owner, request.Items, cancellationToken);

    /// <summary>
    /// Properties are deleted one at a time, and an unknown definition throws partway through the
    /// loop.
    /// </summary>
    private Task RemoveManyOwnPropertiesAsync(IWebIdentifiable ownerId, IEnumerable<IWebIdentifiable>? definitions, CancellationToken cancellationToken)
        => Run(() => Repository.Transaction(Session, () =>
        {
            var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(ToIdentifier(ownerId))) ?? throw DataNotFoundException.PropertyOwner();
            foreach (var item in definitions ?? [])
            {
                var definition = Session.Objects.Get<IPropertyDefinition>(CreateIdentifier(ToIdentifier(item))) ?? throw DataNotFoundException.PropertyDefinition();
                owner.DeleteOwnProperty(definition);
            }
        }), cancellationToken);

    /// <summary>
    /// A contract the owner already realizes is skipped, so a repeated or already-realized concept
    /// causes no second RealizeContract.
    /// </summary>
    private Task AddManyOwnConceptsAsync(IWebIdentifiable ownerId, IEnumerable<IWebIdentifiable>? concepts, CancellationToken cancellationToken)
        => Run(() => Repository.Transaction(Session, () =>
        {
            var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(ToIdentifier(ownerId))) ?? throw DataNotFoundException.PropertyOwner();
            foreach (var item in concepts ?? [])
            {
                var contract = Session.Objects.Get<IContract>(CreateIdentifier(ToIdentifier(item))) ?? throw DataNotFoundException.Concept();
                if (!owner.Realizes(contract))
                    owner.RealizeContract(contract);
            }
        }), cancellationToken);

    /// <summary>
    /// Each listed contract is derealized in turn, without first checking that the owner realizes
    /// it; an unknown contract throws.
    /// </summary>
    private Task RemoveManyOwnConceptsAsync(IWebIdentifiable ownerId, IEnumerable<IWebIdentifiable>? concepts, CancellationToken cancellationToken)
        => Run(() => Repository.Transaction(Session, () =>
        {
            var owner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(ToIdentifier(ownerId))) ?? throw DataNotFoundException.PropertyOwner();
            foreach (var item in concepts ?? [])
            {
                var contract = Session.Objects.Get<IContract>(CreateIdentifier(ToIdentifier(item))) ?? throw DataNotFoundException.Concept();
                owner.DerealizeContract(contract);
            }
        }), cancellationToken);

    #endregion
}
