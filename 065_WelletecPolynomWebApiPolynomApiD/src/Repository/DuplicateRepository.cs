/*
 * Finds elements whose name exactly equals a source element's name inside a chosen search scope,
 * then merges or deletes those duplicates. A search reads the current user's view-applicable-only
 * option into a field, resolves the scope and source element, and finds the Name property source
 * on the Element concept. It builds an equality condition intersected with the scope inside a
 * transaction, then maps each element hit to a SearchDuplicateItem, marking the source as
 * original. Replace, join and delete each run on a worker task inside one session transaction, and
 * every one of them deletes the checked duplicates as its last step. The web-interface overloads
 * convert identifiers and items into IdentifiableObject and DuplicateObjectItem form, then
 * delegate to the model overloads.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Web.Api.Data;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IWebIdentifiable = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using IWebAblePropertyValues = Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.IAblePropertyValues;
using IDuplicateObjectItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.IDuplicateObjectItem;
using IJoinPropertyItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.IJoinPropertyItem;
using IJoinLinkItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.IJoinLinkItem;
using ISearchDuplicateItem = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.ISearchDuplicateItem;
using WebSearchDuplicateItem = Welletec.Polynom.Web.Api.Data.Models.Search.SearchDuplicateItem;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository
{
    /// <summary>
    /// Serves IDuplicateDataService with two sets of public methods. One set works on model types.
    /// The other takes web interfaces, translates them through OldId and OldItems, and calls the
    /// first set.
    /// </summary>
    public class DuplicateRepository : Repository<IdentifiableObject>, IDuplicateDataService
    {
        /// <summary>
        /// Written at the start of every search and read by GetSearchDuplicateItems later in that
        /// same call, so the filter always reflects the user's option at the time of the latest
        /// search.
        /// </summary>
        private bool _viewApplicableOnly;
        /// <summary>
        /// Used only by JoinPropertiesAsync to write the chosen property values onto the original
        /// element.
        /// </summary>
        public Data.PropertyRepository PropertyRepository { get; }

        /// <summary>
        /// The injected IPropertyDataService must actually be a Data.PropertyRepository; any other
        /// implementation makes this cast throw InvalidCastException when the repository is
        /// constructed.
        /// </summary>
        public DuplicateRepository(ILogger<DuplicateRepository> logger, IPolynomApiMapper mapper, ISession session, IPropertyDataService propertyRepository) : base(mapper, session)
        {
            // Property values are written through the property repository's own (model) overload.
            PropertyRepository = (Data.PropertyRepository)propertyRepository;
        }

        /// <summary>
        /// Returns every element in the search area whose display name equals the source element's
        /// name. The source element itself is included when it lies in the area, and it is flagged
        /// as original. It throws DataNotFoundException when the area, the element or the Name
        /// property source cannot be found.
        /// </summary>
        public async Task<List<SearchDuplicateItem>> GetDuplicateSearchResultAsync(IdentifiableObject requestSearchArea, IdentifiableObject requestSourceElement, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // Captured before the results are built, because GetSearchDuplicateItems filters
                // on this field rather than on the user options directly.
                _viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

                var searchArea = Session.Objects.Get<IPropertyOwnerScope>(CreateIdentifier(requestSearchArea))
                                 ?? throw DataNotFoundException.PropertyOwnerScope();

                var sourceElement = Session.Objects.Get<IElement>(CreateIdentifier(requestSourceElement))
                                    ?? throw DataNotFoundException.Element();

                // The Element concept and the Name property definition together identify which
                // property the condition compares.
                var elementConcept = Session.Objects.GetKnownConcept(KnownConceptKind.Element);

                var displayNamePropDef = Session.Objects.GetKnownPropertyDefinition(KnownPropertyDefinitionKind.Name);

                // GetPropertySource throws when the Element concept exposes no source for the Name
                // definition, so the search fails before any condition is created.
                var displayPropertySource = GetPropertySource(elementConcept, displayNamePropDef);

                var displayNameConceptPropertySource = elementConcept.GetConceptPropertySource(displayPropertySource);

                // The match is an exact equality on the display name of the source element,
                // limited to the chosen search area. The server records even a transient condition's
                // creation in the session's transaction, so it is made inside one.
                var conditionSearchArea = Transaction(Session, () => ConditionSearch(searchArea, sourceElement, displayNamePropDef, displayNameConceptPropertySource));

                // The hits are read and mapped after the transaction call has returned, using the
                // scope that ConditionSearch produced.
                return GetSearchDuplicateItems(conditionSearchArea, sourceElement);
            }, cancellationToken);
        }

        /// <summary>
        /// Copies the locations of each checked duplicate onto the original, then deletes those
        /// duplicates. AddLocations reads each duplicate's locations and owner group, so it runs
        /// before DeleteDuplicates removes the same items.
        /// </summary>
        public async Task ReplaceDuplicatesAsync(List<DuplicateObjectItem> items, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                Transaction(Session, () =>
                {
                    AddLocations(items, cancellationToken);
                    DeleteDuplicates(items, cancellationToken);
                }); 
            }, cancellationToken);
        }

        /// <summary>
        /// Merges checked duplicates into the single original. First it copies their locations,
        /// then it assigns the chosen property values and links the chosen documents, link partners
        /// and viewpoints to the original. The duplicates are deleted last, once everything that
        /// reads them has run.
        /// </summary>
        public async Task JoinDuplicatesAsync(AblePropertyValues values, List<DuplicateObjectItem> elements, List<JoinPropertyItem> properties, List<DuplicateObjectItem> documents, List<JoinLinkItem> links, List<DuplicateObjectItem> viewPoints, CancellationToken cancellationToken = default)
        {
            await Task.Run(async () =>
            {
                await Transaction<Task>(Session, async () =>
                {
                    AddLocations(elements, cancellationToken);
                    await JoinPropertiesAsync(values, elements, properties, cancellationToken);
                    JoinDocuments(elements, documents, cancellationToken);
                    JoinLinks(elements, links, cancellationToken);
                    JoinViewPoints(elements, viewPoints, cancellationToken);
                    DeleteDuplicates(elements, cancellationToken);
                });
            }, cancellationToken);
        }

        /// <summary>
        /// Deletes the checked non-original items without moving anything onto the original first.
        /// </summary>
        public async Task DeleteDuplicatesAsync(List<DuplicateObjectItem> items, CancellationToken cancellationToken = default)
        {
            await Task.Run(() =>
            {
                Transaction(Session, () =>
                {
                    DeleteDuplicates(items, cancellationToken);
                });
            }, cancellationToken);
        }

        /// <summary>
        /// Добавить дополнительные размещения
        /// </summary>
        /// <param name="items">Дубликаты</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private void AddLocations(List<DuplicateObjectItem> items, CancellationToken cancellationToken = default)
        {
            // Single requires exactly one item marked IsOriginal. If there is none, or more than
            // one, it throws InvalidOperationException before any change is made.
            var original = items.Single(x => x.IsOriginal);
            IElement originalElement = Session.Objects.Get<IElement>(CreateIdentifier(original.ObjectId, original.TypeId))
                                       ?? throw DataNotFoundException.Element();
            // Unchecked duplicates, and the original itself, are skipped; these are the same items
            // DeleteDuplicates later removes.
            foreach (var element in items.Where(x => !x.IsOriginal && x.IsChecked))
            {
                IElement child = Session.Objects.Get<IElement>(CreateIdentifier(element.ObjectId, element.TypeId))
                                 ?? throw DataNotFoundException.Element();
                // The duplicate's default location becomes an extra location of the original. Its
                // own extra locations are added next, and null or empty names are skipped.
                originalElement?.CreateExtraLocation(child.GetDefaultLocation());

                foreach (IStringAttribute extraLocation in child.ExtraLocations)
                {
                    string? extraLocationName = extraLocation.Value;
                    if (!string.IsNullOrEmpty(extraLocationName))
                    {
                        originalElement?.CreateExtraLocation(extraLocationName);
                    }
                }
                // Adds the original to the group that owns the duplicate, so the original also
                // appears where the duplicate was placed.
                child.OwnerGroup.AddElement(originalElement!);
            }
        }

        /// <summary>
        /// Удалить дубликаты
        /// </summary>
        /// <param name="items">Дубликаты</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private void DeleteDuplicates(List<DuplicateObjectItem> items, CancellationToken cancellationToken = default)
        {
            // Applies the same checked, non-original filter as AddLocations. An item whose object
            // no longer resolves is passed over, because the null-conditional call skips Delete.
            foreach (var element in items.Where(x => !x.IsOriginal && x.IsChecked))
            {
                Session.Objects.Get<IElement>(CreateIdentifier(element.ObjectId, element.TypeId))?.Delete();
            }
        }

        /// <summary>
        /// Перенести свойства
        /// </summary>
        /// <param name="values">Cвойства</param>
        /// <param name="elements">Дубликаты</param>
        /// <param name="properties">Выбранные свойства</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private async Task JoinPropertiesAsync(AblePropertyValues values, List<DuplicateObjectItem> elements, List<JoinPropertyItem> properties, CancellationToken cancellationToken = default)
        {
            // The original item is passed unchanged to AssignPropertyValue. The resolved element
            // is needed only to check and realize contracts.
            var originalElement = elements.Single(x => x.IsOriginal);
            IElement sourceElement = Session.Objects.Get<IElement>(CreateIdentifier(originalElement.ObjectId, originalElement.TypeId))
                                     ?? throw DataNotFoundException.Element();
            foreach (var property in properties)
            {
                if (property.IsChecked)
                {
                    // A property that belongs to a contract causes that contract to be realized on
                    // the original first, but only if the original does not realize it already.
                    if (property.Contract != null)
                    {
                        IConcept contract = Session.Objects.Get<IConcept>(CreateIdentifier(property.Contract))
                                            ?? throw DataNotFoundException.Concept();
                        if (!sourceElement.RealizedContracts.Contains(contract))
                        {
                            sourceElement.RealizeContract(contract);
                        }
                    }

                    // Each checked property is assigned in list order and awaited one at a time,
                    // with the shared values container passed through for every call.
                    await PropertyRepository.AssignPropertyValue(values, originalElement, property.Definition, property.Value, property.Contract, false);
                }
            }
        }

        /// <summary>
        /// Перенести документы
        /// </summary>
        /// <param name="elements">Дубликаты</param>
        /// <param name="documents">Выбранные документы</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private void JoinDocuments(List<DuplicateObjectItem> elements, List<DuplicateObjectItem> documents, CancellationToken cancellationToken = default)
        {
            var original = elements.Single(x => x.IsOriginal);
            IElement originalElement = Session.Objects.Get<IElement>(CreateIdentifier(original.ObjectId, original.TypeId))
                                       ?? throw DataNotFoundException.Element();
            // Only checked documents that are not marked original are linked; unchecked entries
            // are ignored.
            foreach (var document in documents)
            {
                if (document.IsChecked && !document.IsOriginal)
                {
                    IDocument link = Session.Objects.Get<IDocument>(CreateIdentifier(document.ObjectId, document.TypeId));
                    originalElement.LinkDocument(link);
                }
            }
        }

        /// <summary>
        /// Перенести связи
        /// </summary>
        /// <param name="elements">Дубликаты</param>
        /// <param name="links">Выбранные связи</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private void JoinLinks(List<DuplicateObjectItem> elements, List<JoinLinkItem> links, CancellationToken cancellationToken = default)
        {
            var original = elements.Single(x => x.IsOriginal);
            IElement originalElement = Session.Objects.Get<IElement>(CreateIdentifier(original.ObjectId, original.TypeId))
                                       ?? throw DataNotFoundException.Element();
            // Null link entries and entries without linked elements are skipped. Every other
            // checked, non-original partner gets a new link from the original through that entry's
            // link definition end.
            foreach (var link in links)
            {
                if (link != null && link.LinkedElements != null)
                {
                    foreach (var linkedElement in link.LinkedElements)
                    {
                        if (linkedElement?.IsChecked == true && !linkedElement.IsOriginal)
                        {
                            // When LinkDefinitionEnd is missing, its identifier is built from 0
                            // and 0. The end is looked up again for every linked element.
                            ILinkDefinitionEnd end = Session.Objects.Get<ILinkDefinitionEnd>(CreateIdentifier(link.LinkDefinitionEnd?.ObjectId ?? 0, link.LinkDefinitionEnd?.TypeId ?? 0));
                            IElement element = Session.Objects.Get<IElement>(CreateIdentifier(linkedElement.ObjectId, linkedElement.TypeId));
                            end.CreateLink(originalElement, element);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Перенести точки зрения
        /// </summary>
        /// <param name="elements">Дубликаты</param>
        /// <param name="viewPoints">Выбранные точки зрения</param>
        /// <param name="cancellationToken">Токен отмены</param>
        private void JoinViewPoints(List<DuplicateObjectItem> elements, List<DuplicateObjectItem> viewPoints, CancellationToken cancellationToken = default)
        {
            var original = elements.Single(x => x.IsOriginal);
            IElement originalElement = Session.Objects.Get<IElement>(CreateIdentifier(original.ObjectId, original.TypeId)) 
                                          ?? throw DataNotFoundException.Element();
            // Viewpoints are collected first and linked in one call. If none are chosen, an empty
            // list is passed.
            List<IViewpoint> viewPointContainer = new List<IViewpoint>();
            foreach (var viewPoint in viewPoints)
            {
                if (viewPoint.IsChecked && !viewPoint.IsOriginal)
                {
                    IViewpoint link = Session.Objects.Get<IViewpoint>(CreateIdentifier(viewPoint.ObjectId, viewPoint.TypeId));
                    viewPointContainer.Add(link);
                }
            }
            originalElement.LinkViewpoints(viewPointContainer);
        }

        /// <summary>
        /// Получить источник свойства
        /// </summary>
        /// <param name="concept">Концепция</param>
        /// <param name="elementDisplayNamePropDef">Определение свойства</param>
        /// <exception cref="DataNotFoundException">Свойство не найдено</exception>
        private IPropertySource GetPropertySource(IConcept concept, IPropertyDefinition elementDisplayNamePropDef)
        {
            // Scans all of the concept's property sources and keeps the first one whose Definition
            // is the same object as the Name definition; the comparison is by reference.
            IPropertySource? displayPropertySource = null;
            foreach (var propertySource in concept.AllPropertySources)
            {
                if (propertySource.Definition == elementDisplayNamePropDef)
                {
                    displayPropertySource = propertySource;
                    break;
                }
            }

            if (displayPropertySource == null)
            {
                throw DataNotFoundException.PropertySource();
            }

            return displayPropertySource;
        }

        /// <summary>
        /// Получить результат 
        /// </summary>
        /// <param name="searchResult">Область поиска</param>
        /// <param name="sourceElement">Исходный элемент</param>
        /// <exception cref="DataNotFoundException">Не найден владелец свойств</exception>
        private List<SearchDuplicateItem> GetSearchDuplicateItems(IPropertyOwnerScope searchResult, IElement sourceElement)
        {
            // Collects the mapped elements from the condition scope in the order the scope returns
            // them.
            List<SearchDuplicateItem> result = new List<SearchDuplicateItem>();
            foreach (var searchResultItem in searchResult.GetPropertyOwnerScopeItems<IPropertyOwner>(false))
            {
                var propertyOwner = searchResultItem.PropertyOwner;
                // A hit without an owner aborts the whole search with DataNotFoundException
                // instead of being skipped.
                if (propertyOwner == null)
                {
                    throw DataNotFoundException.PropertyOwner();
                }

                // Owners that are not elements are left out of the result without raising an
                // error.
                if (propertyOwner is IElement element)
                {
                    // With the view-applicable-only option on, elements marked Forbidden (not applicable) are
                    // hidden; with it off, every element is returned.
                    if (!_viewApplicableOnly || element.Applicability != Applicability.Forbidden)
                    {
                        var item = MapSearchDuplicateItem(sourceElement, element);
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Найти
        /// </summary>
        /// <param name="searchArea">Область поиска</param>
        /// <param name="sourceElement">Исходный элемент</param>
        /// <param name="elementDisplayNamePropDef">Определение свойства наименования элемента</param>
        /// <param name="displayNameConceptPropertySource">Концепция источника свойства наименования элемента</param>
        private IPropertyOwnerScope ConditionSearch(IPropertyOwnerScope searchArea, IElement sourceElement,
            IPropertyDefinition elementDisplayNamePropDef, IConceptPropertySource displayNameConceptPropertySource)
        {
            // The comparison value is the source element's current Name. If the Name definition is
            // not a string definition, the value data ends up null. For example, a source named
            // "Pump A" yields the condition Name equals "Pump A".
            IStringPropertyValueData? propertyValueData = (elementDisplayNamePropDef as IStringPropertyDefinition)?.CreateStringPropertyValueData(sourceElement?.Name);

            // The equality condition is treated as a scope and intersected with the search area,
            // so only matches inside that area remain.
            IPropertyOwnerScope result = ((IPropertyOwnerScope)Session.Objects.CreateSimpleCondition(displayNameConceptPropertySource, (int)StringCompareOperation.Equal, propertyValueData))
                .Intersect(searchArea);
            return result;
        }

        /// <summary>
        /// Each hit starts out checked. It is marked original only when its ObjectId equals the
        /// source element's, and its Path comes from the path of its owner group.
        /// </summary>
        private SearchDuplicateItem MapSearchDuplicateItem(IElement sourceElement, IElement elementInstance)
        {
            var element = Mapper.Map<IElement, SearchDuplicateItem>(elementInstance);
            element.Path = Mapper.Map(elementInstance.OwnerGroup.GetPath());
            element.IsChecked = true;
            element.IsOriginal = elementInstance.ObjectId == sourceElement.ObjectId;
            return element;
        }
    
        /// <inheritdoc />
        public async Task<List<ISearchDuplicateItem>> GetDuplicateSearchResultAsync(IWebIdentifiable ownerScope, IWebIdentifiable sourceElement, CancellationToken cancellationToken = default)
            => (await GetDuplicateSearchResultAsync(OldId(ownerScope), OldId(sourceElement), cancellationToken))
                .Select(item => (ISearchDuplicateItem)Map<SearchDuplicateItem, WebSearchDuplicateItem>(item)).ToList();

        /// <inheritdoc />
        public Task ReplaceDuplicatesAsync(List<IDuplicateObjectItem> items, CancellationToken cancellationToken = default)
            => ReplaceDuplicatesAsync(OldItems(items), cancellationToken);

        /// <inheritdoc />
        public Task JoinDuplicatesAsync(IWebAblePropertyValues values, List<IDuplicateObjectItem> elements, List<IJoinPropertyItem> properties,
            List<IDuplicateObjectItem> documents, List<IJoinLinkItem> links, List<IDuplicateObjectItem> viewPoints, CancellationToken cancellationToken = default)
            => JoinDuplicatesAsync(PropertyModels.ToOldValues(values), OldItems(elements),
                (properties ?? new List<IJoinPropertyItem>()).Select(p => new JoinPropertyItem
                {
                    IsChecked = p.IsChecked, Value = OldId(p.Value), Contract = OldId(p.Contract), Definition = OldId(p.Definition)
                }).ToList(),
                OldItems(documents),
                (links ?? new List<IJoinLinkItem>()).Select(l => new JoinLinkItem
                {
                    LinkDefinitionEnd = OldId(l.LinkDefinitionEnd), IsOriginal = l.IsOriginal, IsChecked = l.IsChecked, LinkedElements = OldItems(l.LinkedElements)
                }).ToList(),
                OldItems(viewPoints), cancellationToken);

        /// <inheritdoc />
        public Task DeleteDuplicatesAsync(List<IDuplicateObjectItem> items, CancellationToken cancellationToken = default)
            => DeleteDuplicatesAsync(OldItems(items), cancellationToken);

        /// <summary>
        /// A null identifier maps to null. The type id is converted through int, so the web and
        /// model type enums must share numeric values; for example, web type 5 becomes
        /// IdentifiableObjectType 5.
        /// </summary>
        private static IdentifiableObject OldId(IWebIdentifiable? identifier) =>
            identifier is null ? null : IdentifiableObject.Create(identifier.ObjectId, (IdentifiableObjectType)(int)identifier.TypeId);

        /// <summary>
        /// A null list becomes an empty list. Each entry is copied field by field, with its type id
        /// converted through int as in OldId.
        /// </summary>
        private static List<DuplicateObjectItem> OldItems(List<IDuplicateObjectItem>? items) =>
            (items ?? new List<IDuplicateObjectItem>()).Select(item => new DuplicateObjectItem
            {
                ObjectId = item.ObjectId, TypeId = (IdentifiableObjectType)(int)item.TypeId, IsOriginal = item.IsOriginal, IsChecked = item.IsChecked
            }).ToList();
    }
}
