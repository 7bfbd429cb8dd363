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

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий с набором методов запросов, специфичных для данных типа "Элемент"
    /// </summary>
    public class ElementRepository : LocateableObjectRepository<Element>, IElementRepository
    {
        private bool _viewApplicableOnly;

        private int _currentItemStandardSizes;
        private int _assortmentIdStandardSizes;
        private bool _onlyWithAssortmentsStandardSizes;
        private int _materialIdStandardSizes;
        private int _totalCount;
        private string _filterStringStandardSizes;
        private FilterMode _filterModeStandardSizes;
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
            Logger = logger;
            // Cached from the current user's options. The group and document listings re-read it
            // on each call; the other methods use the last value read.
            _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
        }

        /// <summary>
        /// Получить путь
        /// </summary>
        public static List<NamedObject> GetPath(IElement element, IPolynomApiMapper mapper)
        {
            // The path is the path of the element's owner group.
            return mapper.Map(element.OwnerGroup.GetPath());
        }

        /// <summary>
        /// Прочитать элемент
        /// </summary>
        private void Map(IElement source, Element destination)
        {
            destination.IconCode = Mapper.MapIconCode(source);
            destination.Applicability = Mapper.MapApplicability(source);
            destination.Path = GetPath(source, Mapper);
        }

        private void MapMaterialInfo(IElement source, Element destination)
        {
            Map(source, destination);

            // An element counts as an owner of assortment instances when it realises either the
            // material concept or the concept with the "Sortaments" code.
            var materialConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Material);
            var ownerConcept = Session.Objects.GetByCode<IConcept>("Sortaments");

            destination.IsMaterial = source.Realizes(materialConcept);
            destination.IsAssortmentInstancesOwner = source.Realizes(materialConcept) || source.Realizes(ownerConcept);
        }

        /// <inheritdoc />
        public override async Task<Element> GetByLocationAsync(string location,
            CancellationToken cancellationToken = default)
        {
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
                    // A uid that is not a valid Guid throws here before any lookup takes place.
                    var guid = Guid.Parse(uid);

                    var element = Session.Objects.Get<IElement>(guid);
                    if (element == null)
                        throw new DataNotFoundException();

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
                    _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;
                    var elements = new List<Element>();
                    var elementGroup = Session.Objects.Get<IGroup>(CreateIdentifier(elementGroupId,
                        IdentifiableObjectType.ElementGroup));
                    if (elementGroup == null)
                        throw DataNotFoundException.ElementGroup();

                    // A group without elements yields an empty list rather than an error.
                    if (elementGroup.Elements == null || elementGroup.Elements?.Count == 0)
                        return elements;

                    foreach (var element in elementGroup.Elements)
                    {
                        // When the user option is set, elements marked Inapplicable are left out.
                        if (!_viewApplicableOnly || element.Applicability != Applicability.Inapplicable)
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

                    // Assortments are reached through the Source end of this link definition, and
                    // materials through the Destination end of the same definition. A missing
                    // definition or link gives an empty list.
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
                            if (element != null)
                            {
                                if (!_viewApplicableOnly || element.Applicability != Applicability.Inapplicable)
                                {
                                    var elementApi = Map<IElement, Element>(element);
                                    MapMaterialInfo(element, elementApi);
                                    elementApi.Path = GetPath(element, Mapper);
                                    assortments.Add(elementApi);
                                }
                            }
                        }
                    }

                    // An empty filter returns every assortment found. Otherwise names are matched
                    // as case-insensitive substrings under the current culture.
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

                    // An empty filter returns every material found. Otherwise names are matched
                    // the same way as in the assortment search.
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

                    var linkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                        "ld:SizeSortLinkCode::lde:Source");
                    ILink standardSizesLink = null;
                    if (linkDefinition != null)
                        standardSizesLink = assortment.GetLink(linkDefinition);

                    // When the link definition or the link is missing, an empty page is returned
                    // rather than a not-found error.
                    if (standardSizesLink == null)
                        return new PaginatedList<Element>();

                    var linkedStandardSizes = new List<ILinkable>();
                    // The cursor state from the previous call is reused only when this call asks
                    // for the page right after it with identical arguments. Paging must be
                    // requested (size and number not both zero), the page must not be the first,
                    // and every filter argument must match. The cursor must also equal (pageNumber
                    // - 1) * pageSize + 1; for pageSize 20 and pageNumber 3 that is 41. In every
                    // other case the list is rebuilt and the enumerator is repositioned.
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

                        // Keeps only standard sizes whose assortment instances share at least one
                        // element with the instances linked to the given material. If either link
                        // definition is missing, nothing is kept, rather than everything.
                        if (onlyWithAssortments)
                        {
                            var ownerAssortmentLinkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                                "ld:ExSortSizeLinkCode::lde:Source");
                            var ownerElementLinkDefinition = Session.Objects.Get<ILinkDefinitionEnd>(
                                "ld:ExSortMatLinkCode::lde:Destination");

                            // The material is looked up only in this mode. An unknown material id
                            // fails the request only when onlyWithAssortments is set.
                            var ownerElement = Session.Objects.Get<IElement>(CreateIdentifier(materialId,
                                IdentifiableObjectType.Element));
                            if (ownerElement == null)
                                throw DataNotFoundException.Element();

                            if (ownerAssortmentLinkDefinition != null && ownerElementLinkDefinition != null)
                            {
                                // The material sits on the other end of this link definition, so
                                // the link is taken from OtherEnd rather than from the element.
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
                            linkedStandardSizes = standardSizesLink.LinkedItems.ToList();
                        }
                        // If the comparator throws, the request still succeeds, and the items are
                        // paged in whatever order the sort left them.
                        try
                        {
                            var comparator = new StringAsNumberComparator();
                            linkedStandardSizes.Sort(comparator);
                        }
                        catch (Exception)
                        { }

                        _filterStringStandardSizes = filterString;
                        _assortmentIdStandardSizes = assortmentId;
                        _onlyWithAssortmentsStandardSizes = onlyWithAssortments;
                        _materialIdStandardSizes = materialId;
                        _filterModeStandardSizes = filterMode;
                        _standardSizesEnumerator = linkedStandardSizes.GetEnumerator();
                        _totalCount = linkedStandardSizes.Count;
                        _currentItemStandardSizes = 0;
                        // Places the enumerator on the first item. When the list is empty, this
                        // returns false and Current stays null.
                        _standardSizesEnumerator.MoveNext();
                        // The skip counts raw positions before filtering, while filling a page
                        // counts matches. For pageSize 20 and pageNumber 3, forty MoveNext calls
                        // follow the first one, so processing starts at index 40 of the sorted
                        // list.
                        while (_currentItemStandardSizes < pageSize * (pageNumber - 1)
                               && _standardSizesEnumerator.MoveNext())
                        {
                            _currentItemStandardSizes++;
                        }
                    }

                    var currentCulture = Thread.CurrentThread.CurrentCulture;

                    // The item under the enumerator is always processed first, whether it comes
                    // from the repositioning above or from the MoveNext of the previous call.
                    ProcessStandardSizes(standardSizes, currentCulture);

                    // Size 0 with number 0 means no paging, so every remaining item is processed.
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

                    // The count passed here is the number of items on this page, not the size of
                    // the whole list.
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
        /// Handles only the item the enumerator currently points at and advances the cursor only
        /// when that item is kept. The cursor therefore counts matches, not raw positions.
        /// </summary>
        private void ProcessStandardSizes(List<Element> queryResult, CultureInfo currentCulture)
        {
            var linkedElement = _standardSizesEnumerator.Current;
            // After an empty list or the end of the list, Current is null, so the call simply adds
            // nothing.
            if (linkedElement == null)
                return;

            var element = linkedElement.LinkedElement;
            if (element == null)
                return;

            if (!_viewApplicableOnly || element.Applicability != Applicability.Inapplicable)
            {
                // An empty filter keeps every applicable item.
                if (!string.IsNullOrEmpty(_filterStringStandardSizes))
                {
                    var match = false;
                    switch (_filterModeStandardSizes)
                    {
                        case FilterMode.StartsWith:
                            // Case-insensitive match that depends on the current culture.
                            // StartsWith means the filter is found at position 0.
                            match = currentCulture.CompareInfo.IndexOf(element.Name, _filterStringStandardSizes,
                                        CompareOptions.IgnoreCase) ==
                                    0;
                            break;
                        case FilterMode.Contains:
                            match = currentCulture.CompareInfo.IndexOf(element.Name, _filterStringStandardSizes,
                                        CompareOptions.IgnoreCase) >=
                                    0;
                            break;
                        case FilterMode.Equals:
                            // Exact match uses invariant culture rules, unlike the two
                            // culture-dependent modes above.
                            match = string.Equals(element.Name, _filterStringStandardSizes,
                                StringComparison.InvariantCultureIgnoreCase);
                            break;
                    }

                    if (!match)
                        return;
                }

                var elementApi = Map<IElement, Element>(element);

                elementApi.Path = GetPath(element, Mapper);

                queryResult.Add(elementApi);
                _currentItemStandardSizes++;
            }
        }

        private void ParseDesignation(Assortment assortment, IElement element)
        {
            if (!element.IsValid())
                assortment.HasParts = false;

            // Without the property or without the "$d" marker, the element name serves as the
            // whole prefix.
            assortment.DesignationPrefix = element.Name;

            var designationPropertyValue =
                element.GetPropertyValue("c:@Integration::pd:@Designation_k3d") as
                    IStringPropertyValue;
            if (!string.IsNullOrEmpty(designationPropertyValue?.Value))
            {
                var designationPropertyValueString = designationPropertyValue.Value;
                // Example: "A$dX;Y$Z" gives prefix "A", and the rest "X;Y$Z" splits on ';' and '$'
                // into upper "X", lower "Y" and postfix "Z". At least three parts are read after
                // the marker.
                var index = designationPropertyValueString.IndexOf("$d", StringComparison.Ordinal);
                if (index > -1)
                {
                    assortment.DesignationPrefix = designationPropertyValueString.Substring(0, index);
                    var designationPostfix = designationPropertyValueString
                        .Remove(0, index + "$d".Length)
                        .Split(';', '$');
                    assortment.DesignationUpperPart = designationPostfix[0];
                    assortment.DesignationLowerPart = designationPostfix[1];
                    assortment.DesignationPostfix = designationPostfix[2];
                }
            }

            // Derived from the upper part alone, so a designation without the marker has no parts.
            assortment.HasParts = !string.IsNullOrEmpty(assortment.DesignationUpperPart);
        }

        /// <inheritdoc />
        public async Task<IReadOnlyList<Assortment>> GetAssortmentInstances(int materialId, int standardSizeId,
            CancellationToken cancellationToken = default)
        {
            return await Run(() =>
                {
                    var assortmentInstances = new List<Assortment>();
                    var standardSize = Session.Objects.Get<IElement>(CreateIdentifier(standardSizeId,
                        IdentifiableObjectType.Element));
                    var material = Session.Objects.Get<IElement>(CreateIdentifier(materialId,
                        IdentifiableObjectType.Element));
                    if (standardSize == null || material == null)
                        throw DataNotFoundException.ApiObject();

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
                        // As with standard sizes, the material is on the other end of the
                        // definition.
                        materialToAssortmentsLink = materialLinkDefinition.OtherEnd?.GetLink(material);
                    }

                    // A missing link on either side yields an empty list, not an error.
                    if (standardToAssortmentsLink == null || materialToAssortmentsLink == null)
                        return assortmentInstances;

                    // Only instances linked both to the standard size and to the material are
                    // returned.
                    foreach (var element in standardToAssortmentsLink.Intersect(materialToAssortmentsLink)
                                 .GetEnumerable<IElement>())
                    {
                        if (!_viewApplicableOnly || element.Applicability != Applicability.Inapplicable)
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
                        IdentifiableObjectType.ElementGroup));
                    if (group == null)
                        throw DataNotFoundException.ElementGroup();

                    // Creation runs inside a transaction. Only the new object's id is used
                    // afterwards.
                    return Repository.Transaction(Session, () => group.CreateElement(name));
                },
                cancellationToken);
            // The element is re-read by id so that the result gets the same material mapping as a
            // normal read by id.
            var result = await GetByIdentifierAsync<IElement>(Api.Data.Base.IdentifiableObject.Create(createdElement.ObjectId,
                IdentifiableObjectType.Element), MapMaterialInfo, cancellationToken);
            return result;
        }

        private void Delete(int elementId)
        {
            var element = Session.Objects.Get<IElement>(CreateIdentifier(elementId, IdentifiableObjectType.Element));
            if (element == null)
                throw DataNotFoundException.Element();

            Repository.Transaction(Session, () =>
            {
                // Viewpoints are captured before deletion so they are still known once the element
                // is removed.
                var viewpoints = element.Viewpoints.GetRange(0, int.MaxValue);
                element.Delete();
                if (viewpoints != null && viewpoints.Any())
                {
                    foreach (var viewpoint in viewpoints)
                    {
                        // A viewpoint left with no elements after the deletion is deleted as well,
                        // within the same transaction.
                        if (!viewpoint.Elements.Any())
                            viewpoint.Delete();
                    }
                }
            });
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
                // Each id is deleted through its own Transaction call. A missing id throws and
                // stops the loop after the earlier ids have been processed.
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
                // All links are made in one Transaction call. A missing viewpoint or element
                // throws from inside it.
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

            // Returns the viewpoint's elements as they are after linking.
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
            // Returns the viewpoint's elements as they are after unlinking.
            return await GetByViewpointAsync(viewpointId.ObjectId, cancellationToken);
        }
    }
}
