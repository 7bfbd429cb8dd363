/*
 * Serves element data from a Polynom API session to the web layer: it looks elements up by id,
 * uid, location, group, document or viewpoint, and maps them to Element or Assortment models.
 * Explicit IElementDataService members then convert those models to web models, and request
 * identifiers to data identifiers. Most queries run inside the base class's Run wrapper, and
 * changes also run inside Repository.Transaction on the same Session. Material, assortment and
 * standard size lookups follow link definition ends fetched by code, and assortment instances come
 * from the intersection of two links. Standard size paging keeps a cursor and its query parameters
 * in instance fields between calls, so a later page depends on the calls made before it on the
 * same instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using IElement = Welletec.Polynom.Api.IElement;
using Applicability = Welletec.Polynom.Api.Applicability;
using IWebElement = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification.IElement;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IWebLinkDefinitionEnd = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links.ILinkDefinitionEnd;
using IGetExtraLocationsResponse = Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Identifiers.IGetExtraLocationsResponse;
using IDeleteManyElementsResponse = Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Identifiers.IDeleteManyElementsResponse;
using IdentifiableObject = Welletec.Polynom.Web.Api.Data.Base.IdentifiableObject;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий с набором методов запросов, специфичных для данных типа "Элемент"
    /// </summary>
    public class ElementRepository : LocateableObjectRepository<Element>, IElementDataService
    {
        /// <summary>
        /// User option read in the constructor and read again at the start of GetByGroupAsync and
        /// GetByDocumentAsync. When it is true, the lists that check it leave out elements whose
        /// Applicability is Forbidden. Other methods use whatever value was stored last.
        /// </summary>
        private bool _viewApplicableOnly;

        /// <summary>
        /// Paging state of GetStandardSizes: the number of matching standard sizes consumed so far,
        /// plus the parameters of the query that built the cursor. A later call continues from this
        /// state only when its parameters equal these; otherwise the state is rebuilt.
        /// </summary>
        private int _currentItemStandardSizes;
        private int _assortmentIdStandardSizes;
        private bool _onlyWithAssortmentsStandardSizes;
        private int _materialIdStandardSizes;
        /// <summary>
        /// Number of linked standard sizes in the list the cursor walks, counted before any filter
        /// is applied.
        /// </summary>
        private int _totalCount;
        private string _filterStringStandardSizes;
        private FilterMode _filterModeStandardSizes;
        /// <summary>
        /// Cursor over the sorted standard size list. ProcessStandardSizes reads its Current item,
        /// GetStandardSizes advances it, and it persists across calls on this instance.
        /// </summary>
        private IEnumerator<ILinkable> _standardSizesEnumerator;

        /// <summary>
        /// Логгер
        /// </summary>
        public ILogger<ElementRepository> Logger { get; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ElementRepository(
            ILogger<ElementRepository> logger,
            IPolynomApiMapper mapper,
            ISession session) : base(mapper, session)
        {
            // The option read below is refreshed only by the methods that re-read it.
            Logger = logger;
            _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
        }

        /// <summary>
        /// Конструктор со службой значений свойств (создание элемента со значениями)
        /// </summary>
        public ElementRepository(
            ILogger<ElementRepository> logger,
            IPolynomApiMapper mapper,
            ISession session,
            IPropertyOwnerDataService propertyOwnerDataService) : this(logger, mapper, session)
        {
            // Only this constructor sets the service. With the other constructor it stays null
            // until the property setter is used, and CreateWithValuesAsync then throws
            // InvalidOperationException.
            PropertyOwnerDataService = propertyOwnerDataService;
        }

        /// <summary>
        /// The service that writes the property values of a new element (CreateWithValues).
        /// </summary>
        public IPropertyOwnerDataService? PropertyOwnerDataService { get; set; }

        /// <summary>
        /// Получить путь
        /// </summary>
        public static List<NamedObject> GetPath(IElement element, IPolynomApiMapper mapper)
        {
            // Maps the path of the element's owner group, not of the element itself, into named
            // objects; callers store it as the element's Path.
            return mapper.Map(element.OwnerGroup.GetPath());
        }

        /// <summary>
        /// Прочитать элемент
        /// </summary>
        private void Map(IElement source, Element destination)
        {
            // Called after the generic Map<IElement, Element> copy to fill icon code,
            // applicability and path through the mapper. The list methods call only this, so their
            // results do not carry the material flags set by MapMaterialInfo.
            destination.IconCode = Mapper.MapIconCode(source);
            destination.Applicability = Mapper.MapApplicability(source);
            destination.Path = GetPath(source, Mapper);
        }

        private void MapMaterialInfo(IElement source, Element destination)
        {
            Map(source, destination);

            // Both concepts are looked up on each call: the known Materials concept and the
            // concept with code "Sortaments".
            var materialConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Materials);
            var ownerConcept = Session.Objects.GetByCode<IConcept>("Sortaments");

            destination.IsMaterial = source.Realizes(materialConcept);
            // An element counts as owning assortment instances when it realizes either concept, so
            // every material is also an owner; IsMaterial is true only for the first concept.
            destination.IsAssortmentInstancesOwner = source.Realizes(materialConcept) || source.Realizes(ownerConcept);
        }

        /// <inheritdoc />
        public override async Task<Element> GetByLocationAsync(string location,
            CancellationToken cancellationToken = default)
        {
            // The base helper resolves the location and then runs MapMaterialInfo, so a single
            // element read this way carries the material flags, unlike list results.
            return await GetLocateableObjectAsync<IElement>(location, MapMaterialInfo, cancellationToken);
        }

        /// <inheritdoc />
        public override async Task<Element> GetByIdAsync(IIdentifiableObject identifier,
            CancellationToken cancellationToken = default)
        {
            return await GetByIdentifierAsync<IElement>(identifier, MapMaterialInfo, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Element> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    // Guid.Parse throws FormatException for text that is not a GUID, and
                    // ArgumentNullException for null, before any lookup happens.
                    var guid = Guid.Parse(uid);

                    var element = Session.Objects.Get<IElement>(guid);
                    if (element == null)
                        throw new DataNotFoundException();

                    // Generic copy first; MapMaterialInfo then adds icon, applicability, path and
                    // the material flags on top of it.
                    var result = Map<IElement, Element>(element);

                    MapMaterialInfo(element, result);

                    return result;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> GetByGroupAsync(int elementGroupId,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    // Refreshed here so a change to the user's option applies to this call.
                    _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                    var elements = new List<Element>();
                    var elementGroup = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId,
                        IdentifiableObjectType.Group));
                    if (elementGroup == null)
                        throw DataNotFoundException.ElementGroup();

                    // A group with a null or empty element collection yields an empty list rather
                    // than an error; only a missing group throws.
                    if (elementGroup.Elements == null || elementGroup.Elements?.Count == 0)
                        return elements;

                    foreach (var element in elementGroup.Elements)
                    {
                        // With the option off, every element is kept; with it on, only elements
                        // whose Applicability is not Forbidden are kept.
                        if (!_viewApplicableOnly || element.Applicability != Applicability.Forbidden)
                        {
                            var elementApi = Map<IElement, Element>(element);
                            Map(element, elementApi);
                            elements.Add(elementApi);
                        }
                    }

                    return elements;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> GetByDocumentAsync(int documentId,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                    var elements = new List<Element>();
                    var element = Session.Objects.Get<IDocument>(CreateIdentifier(documentId,
                        IdentifiableObjectType.Document));
                    if (element == null)
                        throw DataNotFoundException.Document();

                    // A document with a null or empty element collection returns the empty list; a
                    // missing document throws instead.
                    if (element.Elements == null || element.Elements?.Count == 0)
                        return elements;

                    foreach (var elem in element.Elements)
                    {
                        var elementApi = Map<IElement, Element>(elem);
                        Map(elem, elementApi);
                        elements.Add(elementApi);
                    }


                    return elements;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> GetByViewpointAsync(int viewpointId,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    var elements = new List<Element>();
                    var viewpoint = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId,
                        IdentifiableObjectType.Viewpoint));

                    if (viewpoint == null)
                        throw DataNotFoundException.Viewpoint();

                    // Elements are mapped in the order the viewpoint returns them; a missing
                    // viewpoint has already thrown above.
                    foreach (var item in viewpoint.Elements)
                    {
                        var element = Map<IElement, Element>(item);
                        Map(item, element);
                        elements.Add(element);
                    }

                    return elements;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> GetAssortmentsAsync(int materialId,
            string filterString,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    var assortments = new List<Element>();

                    var material = Session.Objects.Get<IElement>(CreateIdentifier(materialId,
                        IdentifiableObjectType.Element));
                    if (material == null)
                        throw DataNotFoundException.Element();

                    // The link definition end is fetched by its code. When it is missing, or the
                    // material has no link on it, the result is an empty list rather than an
                    // error.
                    var linkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                        "ld:ExMatLinkCode::lde:Source");
                    ILink assortmentInstancesLink = null;
                    if (linkDefinition != null)
                        assortmentInstancesLink = material.GetLink(linkDefinition);

                    if (assortmentInstancesLink != null)
                    {
                        foreach (var linkedItem in assortmentInstancesLink.LinkedItems)
                        {
                            var element = linkedItem.LinkedElement;
                            // Linked items that do not resolve to an element are skipped.
                            if (element != null)
                            {
                                if (!_viewApplicableOnly || element.Applicability != Applicability.Forbidden)
                                {
                                    var elementApi = Map<IElement, Element>(element);
                                    MapMaterialInfo(element, elementApi);
                                    elementApi.Path = GetPath(element, Mapper);
                                    assortments.Add(elementApi);
                                }
                            }
                        }
                    }

                    // An empty filter returns the whole list. Otherwise names are matched as a
                    // case-insensitive substring under the current thread's culture. Example:
                    // filter "ab" keeps the name "XAbY" (IndexOf gives 1) and drops "XYZ" (IndexOf
                    // gives -1).
                    if (string.IsNullOrEmpty(filterString) || assortments.Count <= 0)
                        return assortments;

                    var queryResult = new List<Element>();
                    var currentCulture = Thread.CurrentThread.CurrentCulture;
                    foreach (var element in assortments)
                    {
                        if (currentCulture.CompareInfo.IndexOf(element.Name, filterString,
                                CompareOptions.IgnoreCase) >= 0)
                        {
                            queryResult.Add(element);
                        }
                    }

                    return queryResult;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> GetMaterialsAsync(int assortmentId,
            string filterString,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    var materials = new List<Element>();

                    var assortment = Session.Objects.Get<IElement>(CreateIdentifier(assortmentId,
                        IdentifiableObjectType.Element));
                    if (assortment == null)
                        throw DataNotFoundException.Element();

                    // Same walk as GetAssortmentsAsync, but it starts from the assortment and uses
                    // the Destination end, collecting the elements on the other side.
                    var linkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                        "ld:ExMatLinkCode::lde:Destination");
                    ILink materialLink = null;
                    if (linkDefinition != null)
                    {
                        materialLink = assortment.GetLink(linkDefinition);
                    }

                    if (materialLink != null)
                    {
                        foreach (var linkedItem in materialLink.LinkedItems)
                        {
                            // Linked items without an element are skipped.
                            var element = linkedItem.LinkedElement;
                            if (element != null)
                            {
                                var elementApi = Map<IElement, Element>(element);
                                MapMaterialInfo(element, elementApi);
                                elementApi.Path = GetPath(element, Mapper);
                                materials.Add(elementApi);
                            }
                        }
                    }

                    // Filtering works as in GetAssortmentsAsync: an empty filter keeps everything;
                    // otherwise it is a culture-aware, case-insensitive substring match on Name.
                    if (string.IsNullOrEmpty(filterString) || materials.Count <= 0)
                        return materials;

                    var queryResult = new List<Element>();
                    var currentCulture = Thread.CurrentThread.CurrentCulture;
                    foreach (var element in materials)
                    {
                        if (currentCulture.CompareInfo.IndexOf(element.Name, filterString,
                                CompareOptions.IgnoreCase) >= 0)
                        {
                            queryResult.Add(element);
                        }
                    }

                    return queryResult;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<PaginatedList<Element>> GetStandardSizes(
            int assortmentId,
            bool onlyWithAssortments,
            int materialId,
            string filterString,
            FilterMode filterMode,
            int pageNumber, int pageSize,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    var standardSizes = new List<Element>();

                    var assortment = Session.Objects.Get<IElement>(CreateIdentifier(assortmentId,
                        IdentifiableObjectType.Element));
                    if (assortment == null)
                        throw DataNotFoundException.Element();

                    // When the link definition end is missing or the assortment has no link on it,
                    // an empty page is returned and the cursor fields are left as they were.
                    var linkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                        "ld:SizeSortLinkCode::lde:Source");
                    ILink standardSizesLink = null;
                    if (linkDefinition != null)
                        standardSizesLink = assortment.GetLink(linkDefinition);

                    if (standardSizesLink == null)
                        return new PaginatedList<Element>();

                    var linkedStandardSizes = new List<ILinkable>();
                    // The cursor is reused only when all of these hold: paging is requested (not
                    // both zero), the page is not the first, and the counter equals (pageNumber -
                    // 1) * pageSize + 1. The filter string must also equal the stored one, where
                    // two null or empty strings count as equal. Assortment id, flag, material id
                    // and filter mode must match the stored values too. Example: with pageSize 20
                    // and pageNumber 3, the cursor is reused only when the counter is 41. Any
                    // other case builds a new list.
                    var createNewList = !((pageNumber != 0 || pageSize != 0) &&
                                          pageNumber != 1 &&
                                          _currentItemStandardSizes == (pageNumber - 1) * pageSize + 1 &&
                                          (string.IsNullOrEmpty(filterString) ? string.IsNullOrEmpty(filterString) && string.IsNullOrEmpty(_filterStringStandardSizes) : filterString.Equals(_filterStringStandardSizes)) &&
                                          _assortmentIdStandardSizes == assortmentId &&
                                          _onlyWithAssortmentsStandardSizes == onlyWithAssortments &&
                                          _materialIdStandardSizes == materialId &&
                                          _filterModeStandardSizes == filterMode);

                    if (createNewList)
                    {

                        // Keeps only the standard sizes that share at least one assortment with
                        // the material. Each size's assortments, reached over one definition end,
                        // are intersected with the material's assortments, reached from the other
                        // end of the second definition. The material id must resolve here or
                        // DataNotFoundException is thrown; in the other branch it is only
                        // compared.
                        if (onlyWithAssortments)
                        {
                            var ownerAssortmentLinkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                                "ld:ExSortSizeLinkCode::lde:Source");
                            var ownerElementLinkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                                "ld:ExSortMatLinkCode::lde:Destination");

                            var ownerElement = Session.Objects.Get<IElement>(CreateIdentifier(materialId,
                                IdentifiableObjectType.Element));
                            if (ownerElement == null)
                                throw DataNotFoundException.Element();

                            // If either definition end or the material's link is missing, no size
                            // passes and the list stays empty.
                            if (ownerAssortmentLinkDefinition != null && ownerElementLinkDefinition != null)
                            {
                                var materialLink = ownerElementLinkDefinition.OtherEnd?.GetLink(ownerElement);
                                if (materialLink != null)
                                {
                                    foreach (var linkedItem in standardSizesLink.LinkedItems)
                                    {
                                        var assortmentLink = linkedItem.GetLink(ownerAssortmentLinkDefinition);
                                        if (assortmentLink != null &&
                                            assortmentLink.Intersect(materialLink).GetEnumerable<IElement>().Any())
                                        {
                                            linkedStandardSizes.Add(linkedItem);
                                        }
                                    }
                                }
                            }


                        }
                        else
                        {
                            // Without the flag, every linked item is taken into a new list, so the
                            // sort below works on that list and not on the link.
                            linkedStandardSizes = standardSizesLink.LinkedItems.ToList();
                        }
                        try
                        {
                            // Sorting uses StringAsNumberComparator. Any exception it throws is
                            // caught and ignored, leaving the list in whatever order Sort left it.
                            var comparator = new StringAsNumberComparator();
                            linkedStandardSizes.Sort(comparator);
                        }
                        catch (Exception)
                        { }

                        // The query parameters are stored so the next call can tell whether it
                        // continues this query; the counter restarts at zero.
                        _filterStringStandardSizes = filterString;
                        _assortmentIdStandardSizes = assortmentId;
                        _onlyWithAssortmentsStandardSizes = onlyWithAssortments;
                        _materialIdStandardSizes = materialId;
                        _filterModeStandardSizes = filterMode;
                        _standardSizesEnumerator = linkedStandardSizes.GetEnumerator();
                        _totalCount = linkedStandardSizes.Count;
                        _currentItemStandardSizes = 0;
                        // A List enumerator starts before the first item, so this MoveNext
                        // positions it on the first item that ProcessStandardSizes will read.
                        _standardSizesEnumerator.MoveNext();
                        // The skip counts matches, the same way as filling a page. For pageSize 20
                        // and pageNumber 3, items are passed over until forty matches have been
                        // counted, so processing starts at the forty-first match.
                        var skippedStandardSizes = new List<Element>();
                        while (_currentItemStandardSizes < pageSize * (pageNumber - 1))
                        {
                            ProcessStandardSizes(skippedStandardSizes, Thread.CurrentThread.CurrentCulture);
                            if (!_standardSizesEnumerator.MoveNext())
                                break;
                        }
                    }

                    var currentCulture = Thread.CurrentThread.CurrentCulture;

                    // Processes the item the cursor stands on. For a new list that is the first
                    // item after the skip; when continuing, it is the item that the previous
                    // call's final MoveNext reached.
                    ProcessStandardSizes(standardSizes, currentCulture);

                    // Both values zero means no paging, so every remaining item is processed.
                    // Otherwise items are processed until the counter passes pageSize * pageNumber
                    // - 1 or the items run out. Example: with pageSize 20 and pageNumber 3, it
                    // stops once the counter reaches 60, which is twenty matches on this page
                    // after forty skipped.
                    if (pageSize == 0 && pageNumber == 0)
                    {
                        while (_standardSizesEnumerator.MoveNext())
                        {
                            ProcessStandardSizes(standardSizes, currentCulture);
                        }
                    }
                    else
                        while (_currentItemStandardSizes <= pageSize * pageNumber - 1
                               && _standardSizesEnumerator.MoveNext())
                        {
                            ProcessStandardSizes(standardSizes, currentCulture);
                        }

                    // The last argument advances the cursor once more and is true when another
                    // linked item exists, whether or not that item would pass the filter. The
                    // count passed is the number of items on this page.
                    return new PaginatedList<Element>(
                        standardSizes,
                        standardSizes.Count,
                        pageNumber,
                        pageSize,
                        _standardSizesEnumerator.MoveNext());
                },
                cancellationToken);
        }

        /// <summary>
        /// Adds the cursor's current item to queryResult when it has an element, passes the
        /// applicability option and matches the stored filter. The counter grows only for added
        /// items, so skip and page limits count matches, not raw items.
        /// </summary>
        private void ProcessStandardSizes(List<Element> queryResult, CultureInfo currentCulture)
        {
            var linkedElement = _standardSizesEnumerator.Current;
            if (linkedElement == null)
                return;

            var element = linkedElement.LinkedElement;
            if (element == null)
                return;

            if (!_viewApplicableOnly || element.Applicability != Applicability.Forbidden)
            {
                // An empty stored filter lets every element through. Otherwise the stored
                // FilterMode picks the test, and a mode outside the three cases leaves match
                // false, so nothing is added.
                if (!string.IsNullOrEmpty(_filterStringStandardSizes))
                {
                    var match = false;
                    switch (_filterModeStandardSizes)
                    {
                        // StartWith requires the case-insensitive, culture-aware position of the
                        // filter in the name to be 0. Example: filter "m1" matches "M10" but not
                        // "AM1".
                        case FilterMode.StartWith:
                            match = currentCulture.CompareInfo.IndexOf(element.Name, _filterStringStandardSizes,
                                        CompareOptions.IgnoreCase) ==
                                    0;
                            break;
                        case FilterMode.Contains:
                            match = currentCulture.CompareInfo.IndexOf(element.Name, _filterStringStandardSizes,
                                        CompareOptions.IgnoreCase) >=
                                    0;
                            break;
                        // MatchText compares the whole name with the filter under the invariant
                        // culture, ignoring case, so "M10" equals "m10" but not "M10 ".
                        case FilterMode.MatchText:
                            match = string.Equals(element.Name, _filterStringStandardSizes,
                                StringComparison.InvariantCultureIgnoreCase);
                            break;
                    }

                    if (!match)
                        return;
                }

                // Map and MapMaterialInfo are not called here; only the generic copy and the path
                // are set for a standard size.
                var elementApi = Map<IElement, Element>(element);

                elementApi.Path = GetPath(element, Mapper);

                queryResult.Add(elementApi);
                _currentItemStandardSizes++;
            }
        }

        /// <summary>
        /// Fills the designation parts of an assortment from a string property value of its
        /// element. The prefix starts as the element name and is replaced only when the marker is
        /// found.
        /// </summary>
        private void ParseDesignation(Assortment assortment, IElement element)
        {
            if (!element.IsValid())
                assortment.HasParts = false;

            assortment.DesignationPrefix = element.Name;

            // The value is read as a string property value; a value of another kind, or no value,
            // gives null here, and the name stays the prefix.
            var designationPropertyValue =
                element.GetPropertyValue("c:@Integration::pd:@Designation_k3d") as
                    IStringPropertyValue;
            if (!string.IsNullOrEmpty(designationPropertyValue?.Value))
            {
                var designationPropertyValueString = designationPropertyValue.Value;
                // Example: "A$dX;Y$Z" gives prefix "A", and the rest "X;Y$Z" splits on ';' and '$'
                // into upper "X", lower "Y" and postfix "Z". Up to three parts are read after
                // the marker; parts that are absent stay null.
                var index = designationPropertyValueString.IndexOf("$d", StringComparison.Ordinal);
                if (index > -1)
                {
                    assortment.DesignationPrefix = designationPropertyValueString.Substring(0, index);
                    var designationPostfix = designationPropertyValueString
                        .Remove(0, index + "$d".Length)
                        .Split(';', '$');
                    assortment.DesignationUpperPart = designationPostfix[0];
                    assortment.DesignationLowerPart = designationPostfix.Length > 1 ? designationPostfix[1] : null;
                    assortment.DesignationPostfix = designationPostfix.Length > 2 ? designationPostfix[2] : null;
                }
            }

            // HasParts is decided here from the upper part alone: true only when it is non-empty.
            assortment.HasParts = !string.IsNullOrEmpty(assortment.DesignationUpperPart);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Assortment>> GetAssortmentInstances(int materialId, int standardSizeId,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    var assortmentInstances = new List<Assortment>();
                    // Both the standard size and the material must exist; if either is missing,
                    // the ApiObject not-found error is thrown.
                    var standardSize = Session.Objects.Get<IElement>(CreateIdentifier(standardSizeId,
                        IdentifiableObjectType.Element));
                    var material = Session.Objects.Get<IElement>(CreateIdentifier(materialId,
                        IdentifiableObjectType.Element));
                    if (standardSize == null || material == null)
                        throw DataNotFoundException.ApiObject();

                    // The size's assortments come from the Source end of one definition, and the
                    // material's from the other end of the Destination end of a second definition.
                    // If either link is missing, an empty list is returned.
                    var standardSizeLinkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                        "ld:ExSortSizeLinkCode::lde:Source");
                    var materialLinkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                        "ld:ExSortMatLinkCode::lde:Destination");

                    ILink standardToAssortmentsLink = null;
                    ILink materialToAssortmentsLink = null;
                    if (standardSizeLinkDefinition != null)
                    {
                        standardToAssortmentsLink = standardSize.GetLink(standardSizeLinkDefinition);
                    }

                    if (materialLinkDefinition != null)
                    {
                        materialToAssortmentsLink = materialLinkDefinition.OtherEnd?.GetLink(material);
                    }

                    if (standardToAssortmentsLink == null || materialToAssortmentsLink == null)
                        return assortmentInstances;

                    // Only assortments linked to both the size and the material remain after the
                    // intersection. Each is mapped as an Assortment, its designation is parsed and
                    // its path set, subject to the applicability option.
                    foreach (var element in standardToAssortmentsLink.Intersect(materialToAssortmentsLink)
                                 .GetEnumerable<IElement>())
                    {
                        if (!_viewApplicableOnly || element.Applicability != Applicability.Forbidden)
                        {
                            var assortmentApi = Map<IElement, Assortment>(element);
                            ParseDesignation(assortmentApi, element);
                            assortmentApi.Path = GetPath(element, Mapper);
                            assortmentInstances.Add(assortmentApi);
                        }
                    }

                    return assortmentInstances;
                },
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Element> CreateAsync(int groupId, string name, CancellationToken cancellationToken = default)
        {
            var createdElement = await Run(() =>
                {
                    var group = Session.Objects.Get<IGroup>(CreateIdentifier(groupId,
                        IdentifiableObjectType.Group));
                    if (group == null)
                        throw DataNotFoundException.ElementGroup();

                    // The element is created inside a transaction; its ObjectId is what the next
                    // step reads back.
                    return Repository.Transaction(Session, () => group.CreateElement(name));
                },
                cancellationToken);
            // The element is read again by id, so the returned model carries the material flags
            // and path, as GetByIdAsync would give.
            var result = await GetByIdentifierAsync<IElement>(Api.Data.Base.IdentifiableObject.Create(createdElement.ObjectId,
                IdentifiableObjectType.Element), MapMaterialInfo, cancellationToken);
            return result;
        }

        /// <summary>
        /// Deletes one element and, when deleteWithViewpoints is true, each of its viewpoints that
        /// has no elements left afterwards, all inside one transaction. Returns the web identifiers
        /// of what it deleted, element first. A missing element throws before the transaction
        /// starts.
        /// </summary>
        private List<IWebIdentifiable> Delete(int elementId, bool deleteWithViewpoints = true)
        {
            var deleted = new List<IWebIdentifiable>();
            var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId, IdentifiableObjectType.Element));
            if (element == null)
                throw DataNotFoundException.Element();

            Repository.Transaction(Session, () =>
            {
                // The viewpoints are taken before the element is deleted, so the ones it belonged
                // to are still known after the delete.
                var viewpoints = element.Viewpoints.GetRange(0, int.MaxValue);
                deleted.Add(ToWebIdentifier(element));
                element.Delete();
                if (deleteWithViewpoints && viewpoints != null && viewpoints.Any())
                {
                    foreach (var viewpoint in viewpoints)
                    {
                        // A viewpoint still holding other elements is kept; only those now empty
                        // are deleted and reported.
                        if (!viewpoint.Elements.Any())
                        {
                            deleted.Add(ToWebIdentifier(viewpoint));
                            viewpoint.Delete();
                        }
                    }
                }
            });
            return deleted;
        }

        /// <inheritdoc />
        public async Task DeleteAsync(int elementId, CancellationToken cancellationToken)
        {
            await Run(() => Delete(elementId), cancellationToken);
        }

        /// <inheritdoc />
        public async Task DeleteManyAsync(List<int> elementIds, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                // Each id is deleted in its own transaction, with empty viewpoints removed. A
                // missing id throws, and the ids after it are not processed.
                foreach (var elementId in elementIds)
                    Delete(elementId);
            }, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> LinkElementsToViewpointAsync(List<IdentifiableObject> elementIds,
            IdentifiableObject viewpointId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                // The viewpoint lookup and all the links happen in one transaction; a missing
                // viewpoint or element throws from inside it.
                Repository.Transaction(Session, () =>
                {
                    var viewpoint = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId));
                    if (viewpoint == null)
                        throw DataNotFoundException.Viewpoint();

                    foreach (var elementId in elementIds)
                    {
                        var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId));
                        if (element == null)
                            throw DataNotFoundException.Element();
                        viewpoint.LinkElement(element);
                    }
                });
            }, cancellationToken);

            // The result is read afresh in a second Run: every element now linked to the
            // viewpoint, not only the ones just linked.
            return await GetByViewpointAsync(viewpointId.ObjectId, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Element>> UnlinkElementFromViewpointAsync(IdentifiableObject elementId,
            IdentifiableObject viewpointId, CancellationToken cancellationToken)
        {
            await Run(() =>
            {
                Repository.Transaction(Session, () =>
                {
                    var viewpoint = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewpointId));
                    if (viewpoint == null)
                        throw DataNotFoundException.Viewpoint();

                    var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId));
                    if (element == null)
                        throw DataNotFoundException.Element();

                    viewpoint.UnlinkElement(element);
                });
            }, cancellationToken);
            // Returns the elements still linked to the viewpoint after the unlink.
            return await GetByViewpointAsync(viewpointId.ObjectId, cancellationToken);
        }
    
        #region IElementDataService

        /// <summary>
        /// Converts the repository's Element to the web Element model through the same mapper; the
        /// explicit interface members below use it on their results.
        /// </summary>
        private IWebElement ToModel(Element element) => Map<Element, Web.Api.Data.Models.Classification.Element>(element);

        /// <summary>
        /// TypeId is cast straight to the data enum, so this relies on the two enumerations sharing
        /// numeric values.
        /// </summary>
        private static IdentifiableObject ToIdentifier(IWebIdentifiable identifier)
            => IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)identifier.TypeId);

        /// <summary>
        /// ObjectType goes through int into the web enum, so the two enumerations must share
        /// numeric values.
        /// </summary>
        private static IWebIdentifiable ToWebIdentifier(IApiObject apiObject)
            => Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.IdentifiableObject.Create(apiObject.ObjectId,
                (Web.Api.Data.Interfaces.Enums.IdentifiableObjectType)(int)apiObject.ObjectType);

        /// <summary>
        /// Resolves a web identifier to an element of this session, or throws
        /// DataNotFoundException.Element; most interface members below fetch their target this way.
        /// </summary>
        private IElement GetElement(IWebIdentifiable identifier)
            => Session.Objects.Get<IElement>(CreateIdentifier(identifier.ObjectId, (int)identifier.TypeId))
               ?? throw DataNotFoundException.Element();

        /// <summary>
        /// The explicit interface members from here on mostly wrap the public methods above,
        /// converting results with ToModel and identifiers with ToIdentifier.
        /// </summary>
        async Task<IWebElement> ILocateableDataService<IWebElement>.GetByLocationAsync(string location,
            CancellationToken cancellationToken)
            => ToModel(await GetByLocationAsync(location, cancellationToken));

        Task<string> ILocateableDataService<IWebElement>.GetDefaultLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => GetDefaultLocationAsync(ToIdentifier(identifier), cancellationToken);

        async Task<IWebElement> IBaseDataService<IWebElement>.GetByIdAsync(IGetByIdRequest request,
            CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(ToIdentifier(request), cancellationToken));

        /// <summary>
        /// The template of a new element in the group: the properties its concepts give, with their
        /// default values.
        /// </summary>
        Task<IPropertyOwnerResponse> IElementDataService.GetTemplateAsync(IGetTemplateRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // Only the group's concepts feed the template: the mapper turns them into a
                // property owner container, which is then mapped into the response.
                var group = Session.Objects.Get<IGroup>(CreateIdentifier(request.ObjectId, (int)request.TypeId));
                if (group == null) throw DataNotFoundException.ElementGroup();
                return (IPropertyOwnerResponse)Map<Web.Api.Data.PropertyContainer.PropertyOwnerContainer,
                    Web.Api.Data.Responses.PropertyOwnerResponse>(Mapper.Map(group.Concepts));
            }, cancellationToken);

        async Task<IWebElement> IElementDataService.GetByUidAsync(string uid, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(uid, cancellationToken));

        /// <summary>
        /// Returns the Value of each extra location of the element, in the order the element lists
        /// them.
        /// </summary>
        Task<IGetExtraLocationsResponse> IElementDataService.GetExtraLocationsAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run<IGetExtraLocationsResponse>(() => new Web.Api.Data.Responses.Identifiers.GetExtraLocationsResponse
            {
                ExtraLocations = GetElement(identifier).ExtraLocations.Select(x => x.Value).ToList()
            }, cancellationToken);

        /// <summary>
        /// Makes the element's extra locations the given list: those no longer listed are deleted,
        /// new ones created, in one transaction.
        /// </summary>
        Task IElementDataService.UpdateExtraLocations(IUpdateExtraLocationsRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // A missing identifier throws RequestNullException. A missing list counts as
                // empty, so every existing extra location is deleted.
                var element = GetElement(request.Identifier ?? throw new RequestNullException());
                var wanted = request.ExtraLocations ?? new List<string>();
                Repository.Transaction(Session, () =>
                {
                    // The existing locations are copied first, so the deletions do not alter what
                    // is compared. Example: existing a, b and wanted b, c, c deletes a and creates
                    // c once; b is untouched.
                    var existing = element.ExtraLocations.ToList();
                    foreach (var location in existing.Where(x => !wanted.Contains(x.Value)))
                        location.Delete();
                    foreach (var location in wanted.Distinct().Where(x => existing.All(e => e.Value != x)))
                        element.CreateExtraLocation(location);
                });
            }, cancellationToken);

        /// <summary>
        /// A null location from the element is returned as an empty string.
        /// </summary>
        Task<string> IElementDataService.GetBoLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run(() => GetElement(identifier).GetBOSimpleLocation() ?? string.Empty, cancellationToken);

        /// <summary>
        /// The element's location in the catalogue of its reference: the default location the
        /// element's classifier gives.
        /// </summary>
        Task<string> IElementDataService.GetKkLocationAsync(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => GetDefaultLocationAsync(ToIdentifier(identifier), cancellationToken);

        Task<ISerialNumbersResponse> IElementDataService.GetSerialNumbers(IWebIdentifiable identifier,
            CancellationToken cancellationToken)
            => Run<ISerialNumbersResponse>(() => SerialNumbersResponse.From(GetElement(identifier).SerialNumbers),
                cancellationToken);

        Task IElementDataService.UpdateSerialNumbers(IUpdateSerialNumbersRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // Both the identifier and the serial numbers are required. The four numbers are
                // written together by DirectSetSerialNumbers in one transaction.
                var element = GetElement(request.Identifier ?? throw new RequestNullException());
                var numbers = request.SerialNumbers ?? throw new RequestNullException();
                Repository.Transaction(Session, () => element.DirectSetSerialNumbers(numbers.VaultNumber,
                    numbers.ReferenceNumber, numbers.CatalogNumber, numbers.GroupNumber));
            }, cancellationToken);

        async Task<List<IWebElement>> IElementDataService.GetByGroupAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByGroupAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebElement>> IElementDataService.GetByDocumentAsync(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => (await GetByDocumentAsync(request.ObjectId, cancellationToken)).Select(ToModel).ToList();

        async Task<List<IWebElement>> IElementDataService.GetByViewpointAsync(IWebIdentifiable viewpointId,
            CancellationToken cancellationToken)
            => (await GetByViewpointAsync(viewpointId.ObjectId, cancellationToken)).Select(ToModel).ToList();

        /// <summary>
        /// The link definition end that sorts the element's materials: the material end of the
        /// assortment-material link when the element is an assortment owner, else none.
        /// </summary>
        Task<IWebLinkDefinitionEnd> IElementDataService.GetLinkDefEndForSortMat(IIdentifierRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // A missing element still throws through GetElement before the end is checked; the
                // end is mapped to the web model only when the element has a link on it.
                var element = GetElement(request);
                var end = Session.Objects.Get<ILinkDefinitionEnd>("ld:ExSortMatLinkCode::lde:Destination");
                if (end == null || element.GetLink(end) == null)
                    return null!;
                return Mapper.Map<IWebLinkDefinitionEnd>(end);
            }, cancellationToken);

        /// <summary>
        /// A null viewpoint throws RequestNullException before any link is made; the returned list
        /// holds every element now in the viewpoint.
        /// </summary>
        async Task<List<IWebElement>> IElementDataService.LinkElementsToViewpointAsync(
            ILinkElementsToViewpointRequest request, CancellationToken cancellationToken)
            => (await LinkElementsToViewpointAsync(request.Elements.Select(ToIdentifier).ToList(),
                ToIdentifier(request.Viewpoint ?? throw new RequestNullException()), cancellationToken))
                .Select(ToModel).ToList();

        async Task<List<IWebElement>> IElementDataService.UnlinkElementFromViewpointAsync(
            IUnlinkElementsFromViewpointRequest request, CancellationToken cancellationToken)
        {
            // Each element is unlinked in a separate call and transaction, and the list kept is
            // the one returned by the last call. With no elements in the request, the result is
            // empty and nothing is changed.
            var viewpoint = ToIdentifier(request.Viewpoint ?? throw new RequestNullException());
            IReadOnlyList<Element> result = new List<Element>();
            foreach (var element in request.Elements)
                result = await UnlinkElementFromViewpointAsync(ToIdentifier(element), viewpoint, cancellationToken);
            return result.Select(ToModel).ToList();
        }

        async Task<IWebElement> IElementDataService.CreateAsync(ICreateElementRequest request,
            CancellationToken cancellationToken)
            => ToModel(await CreateAsync(request.ParentGroup.ObjectId, request.Name, cancellationToken));

        /// <summary>
        /// Creates the element in the group under the name its Name property value gives, then writes the
        /// values and own concepts through the property owner service; when they fail, the new element is
        /// deleted again.
        /// </summary>
        async Task<IWebElement> IElementDataService.CreateWithValuesAsync(ICreateElementWithValuesRequest request,
            CancellationToken cancellationToken)
        {
            // Checked before anything is created, so a missing service leaves no element behind.
            var propertyOwnerDataService = PropertyOwnerDataService
                ?? throw new InvalidOperationException("No property owner data service");
            // The name comes from the request's values through GetNameValue; an empty string is
            // passed when the request sets no Name value.
            var created = await CreateAsync(request.ElementGroup.ObjectId, GetNameValue(request), cancellationToken);
            try
            {
                await propertyOwnerDataService.SetPropertyValuesAsync(
                    new Web.Api.Data.Requests.PropertyOwner.SetPropertyValuesRequest
                    {
                        Owner = Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base.IdentifiableObject.Create(
                            created.ObjectId, Web.Api.Data.Interfaces.Enums.IdentifiableObjectType.Element),
                        Values = request.Values,
                        Properties = request.Properties ?? new(),
                        AddedOwnConcepts = request.AddedOwnConcepts ?? new(),
                        DeletedOwnConcepts = new(),
                        DeletedOwnProperties = new(),
                        DeletedDynamicProperties = new()
                    }, cancellationToken);
            }
            catch
            {
                // Cleanup deletes the element, and any viewpoint it leaves empty, with
                // CancellationToken.None so a cancelled request still removes it. The original
                // exception is then rethrown.
                await Run(() => Delete(created.ObjectId), CancellationToken.None);
                throw;
            }

            // The element is read again after its values are written, so the returned model
            // includes the material flags.
            return ToModel(await GetByIdentifierAsync<IElement>(IdentifiableObject.Create(created.ObjectId,
                IdentifiableObjectType.Element), MapMaterialInfo, cancellationToken));
        }

        /// <summary>
        /// The string value the request gives to the Name property definition (empty when none).
        /// </summary>
        private string GetNameValue(ICreateElementWithValuesRequest request)
        {
            // The Name property is found by comparing both the definition's ObjectId and its type
            // with the known Name definition. Its Value points at an entry in the string values,
            // matched by ObjectId and TypeId. No match at either step gives an empty string.
            var nameDefinition = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Name);
            var item = request.Properties?.FirstOrDefault(p => p.Definition != null && p.Value != null
                && p.Definition.ObjectId == nameDefinition.ObjectId
                && (int)p.Definition.TypeId == (int)nameDefinition.ObjectType);
            var strings = request.Values?.StringProperties.GetValueOrDefault();
            return strings?.FirstOrDefault(v => v.ObjectId == item?.Value!.ObjectId && v.TypeId == item.Value.TypeId)?.Value
                   ?? string.Empty;
        }

        Task<IWebElement> IElementDataService.UpdateAsync(IUpdateElementRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                var element = GetElement(request);
                Repository.Transaction(Session, () =>
                {
                    // The name changes only when the request carries a non-empty value; otherwise
                    // the element keeps its name.
                    if (request.Name.HasValue && !string.IsNullOrEmpty(request.Name.Value))
                        element.Name = request.Name.Value;
                });
                // The model is built after the transaction from the same element object.
                var result = Map<IElement, Element>(element);
                MapMaterialInfo(element, result);
                return ToModel(result);
            }, cancellationToken);

        /// <summary>
        /// Uses the request's DeleteWithViewpoints flag, while the DeleteAsync(int) above always
        /// removes empty viewpoints.
        /// </summary>
        Task<List<IWebIdentifiable>> IElementDataService.DeleteAsync(IDeleteElementRequest request,
            CancellationToken cancellationToken)
            => Run(() => Delete(request.ObjectId, request.DeleteWithViewpoints), cancellationToken);

        async Task<IDeleteManyElementsResponse> IElementDataService.DeleteManyAsync(IDeleteManyElementsRequest request,
            CancellationToken cancellationToken)
            => await Run(() =>
            {
                // Each identifier is deleted in its own transaction and its deleted objects are
                // appended. A missing element throws, so the response is not returned and later
                // ids are not processed.
                var response = new DeleteManyElementsResponse();
                foreach (var elementId in request.Identifiers)
                    response.Deleted.AddRange(Delete(elementId.ObjectId, request.DeleteWithViewpoints));
                return response;
            }, cancellationToken);

        /// <summary>
        /// The default locations of the elements linked to the located element through the link
        /// definition with the given code (either end).
        /// </summary>
        Task<List<string>> IElementDataService.GetLinkedElementsLocationsAsync(IGetLinkedElementsLocationsRequest request,
            CancellationToken cancellationToken)
            => Run(() =>
            {
                // The location must resolve to an element, else DataNotFoundException is thrown.
                if (Session.Objects.Locate(request.ElementLocation) is not IElement element)
                    throw DataNotFoundException.Element();
                var locations = new List<string>();
                // Both ends of the definition named by LinkDefCode are tried, and an end that does
                // not exist or has no link from this element is skipped. An element reachable
                // through both ends is listed once per end. Linked items without an element, and
                // empty default locations, are dropped.
                foreach (var end in new[] { "Source", "Destination" })
                {
                    var definitionEnd = Session.Objects.Get<ILinkDefinitionEnd>($"ld:{request.LinkDefCode}::lde:{end}");
                    var link = definitionEnd == null ? null : element.GetLink(definitionEnd);
                    if (link == null) continue;
                    locations.AddRange(link.LinkedItems
                        .Select(x => x.LinkedElement)
                        .Where(x => x != null)
                        .Select(x => x.GetDefaultLocation())
                        .Where(x => !string.IsNullOrEmpty(x))!);
                }

                return locations;
            }, cancellationToken);

        #endregion
    }

    /// <summary>
    /// The answer of DeleteMany for elements: every object deleted (the elements and the viewpoints
    /// left empty).
    /// </summary>
    public class DeleteManyElementsResponse : IDeleteManyElementsResponse
    {
        /// <summary>
        /// Filled by DeleteManyAsync in deletion order: for each element, the element followed by
        /// the viewpoints it left empty.
        /// </summary>
        public List<IWebIdentifiable> Deleted { get; set; } = [];
    }
}
