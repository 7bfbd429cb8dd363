/*
 * Serves property-based search over the session's object model: it describes the search condition
 * for a property source, lists the comparing conditions of a link definition end, pages search
 * results over one scope or a combination of scopes, and saves, loads, lists and deletes the
 * current user's stored conditions. Request models are converted by TicketModels and
 * PropertyModels into internal condition types, which SearchConditionsHelper turns into a search
 * result that is read item by item. Paging keeps a cursor in instance fields: the scope, the
 * condition, the last page number served and the enumerator. A request for the page right after
 * the last one, with the same scope and condition, continues from that cursor instead of running
 * the search again. Found owners become result rows carrying classification paths, inner objects
 * for links and extra paths for owners in several parent groups.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Classification;
using Welletec.Polynom.Web.Api.Data.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Measurement;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.Core.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping.Profile;
using IIdentifiableObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IIdentifiableObject;
using INamedObject = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.INamedObject;
using IPaginatedList = Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base.IPaginatedList<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.IPropertySearchResultObject>;
using IGroupedPropertyOwnerScope = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search.IGroupedPropertyOwnerScope;
using M = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data
{
    /// <summary>
    /// Репозиторий списка свойств.
    /// </summary>
    public class PropertySearchRepository : Repository<IdentifiableObject>, IPropertySearchDataService
    {
        /// <summary>
        /// Passed only to SearchConditionsHelper.GetSearchResult when a new search is run.
        /// </summary>
        private readonly IFileManagerService _fileManagerService;
        /// <summary>
        /// Scope of the search whose enumerator is kept in _searchResultEnumerator; the next
        /// request's scope is compared with it to decide whether paging can continue.
        /// </summary>
        private IPropertyOwnerScope _requestSearchArea;
        /// <summary>
        /// Condition of that cached search; it is compared by its JSON serialization rather than by
        /// reference, so an equal but newly built condition still matches.
        /// </summary>
        private ComplexCondition _requestCondition;
        /// <summary>
        /// Last page number served from the cached enumerator; only a request for this number plus
        /// one can reuse the cursor.
        /// </summary>
        private int _pageNumberSearchResult;

        /// <summary>
        /// Cursor into the last search result. After a page is served it points at the first item
        /// of the following page, the item read to compute hasNext, which is why ProcessSearch
        /// handles Current before calling MoveNext again.
        /// </summary>
        private IEnumerator<IPropertyOwnerScopeItem> _searchResultEnumerator;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PropertySearchRepository"/>
        /// </summary>
        /// <param name="logger">логгер.</param>
        /// <param name="mapper">маппер.</param>
        public PropertySearchRepository(ILogger<PropertySearchRepository> logger, IPolynomApiMapper mapper, ISession session, IFileManagerService fileManagerService) : base(mapper, session)
        {
            Logger = logger;
            _fileManagerService = fileManagerService;
        }

        /// <summary>
        /// Логгер.
        /// </summary>
        public ILogger<PropertySearchRepository> Logger { get; }

        /// <inheritdoc/>
        public async Task<M.ISearchCondition> GetDefaultSearchConditionAsync(CancellationToken cancellationToken = default)
        {
            // The default condition targets a fixed concept property source looked up by its
            // string key; its id and type then go through the int overload like any other request.
            var nameAndDescription = Session.Objects.Get<IConceptPropertySource>("c:@NameAndDescription::c:@ClassificationItem::pd:@Name");
            return TicketModels.ToSearchCondition(await GetSearchConditionAsync(nameAndDescription.ObjectId, (int)nameAndDescription.ObjectType, cancellationToken));
        }

        /// <inheritdoc/>
        public async Task<M.ISearchCondition> GetSearchConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            // Delegates to the int overload and converts the internal SearchCondition into the
            // request model.
            return TicketModels.ToSearchCondition(await GetSearchConditionAsync(request.ObjectId, (int)request.TypeId, cancellationToken));
        }

        /// <inheritdoc/>
        public async Task<List<M.IComparingCondition>> GetComparingConditions(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            // Each ComparingCondition from the int overload is converted to the request model,
            // keeping the order.
            return (await GetComparingConditions(request.ObjectId, cancellationToken)).Select(TicketModels.ToComparingCondition).ToList();
        }

        /// <summary>
        /// Fills the property definition and its metadata on a condition. A double-valued
        /// definition whose measure entity's basic unit is the dimensionless unit gets MeasureUnits
        /// set to null, so it reaches callers with no unit list.
        /// </summary>
        private void MapPropertyDefinitionInfo(SearchCondition searchCondition, IPropertyDefinition propertyDefinition, IPropertyDefinitionMetadata metaData)
        {
            // определим является ли свойство измеряемым и список единиц измерения
            searchCondition.PropertyDefinition = Mapper.Map<IPropertyDefinition, PropertyDefinitionWithItems>(propertyDefinition);
            searchCondition.DefinitionMetaData = Mapper.Map<IPropertyDefinitionMetadata, PropertyDefinitionMetadata>(metaData);
            //для свойства измеряемой величины
            if (propertyDefinition is IDoublePropertyDefinition doubleProperty && doubleProperty.MeasureEntity.BasicUnit.Id == MeasureUnit.DimensionlessMeasureUnitGuid)
            {
                searchCondition.PropertyDefinition.MeasureUnits = null;
            }
        }

        /// <inheritdoc/>
        public async Task<SearchCondition> GetSearchConditionAsync(int objectId, int typeId, CancellationToken cancellationToken = default)
        {
            // Resolves the object by id and type and fills a SearchCondition according to which
            // interface it implements; the first matching case wins, so the order of the cases
            // decides the result for objects that match several.
            return await Task.Run(() =>
            {
                var baseObject = Session.Objects.Get<IApiObject>(CreateIdentifier(objectId, typeId));
                var result = new SearchCondition();
                // Any exception while reading the object yields an empty SearchCondition instead
                // of an error; an object that matches no case also returns an empty one, through
                // the default branch.
                try
                {
                    //бежим от наследников к родителям
                    switch (baseObject)
                    {
                        //свойства определения - конкретного концепта
                        case IConceptPropertySource source when source.Concept is { } concept:
                            {
                                // Reached only when the source has a concept; a concept property
                                // source without one is tried against the later cases. The
                                // metadata is looked up from Session.Metadata by the definition's
                                // type.
                                var propertyDefinition = source.GetPropertyDefinition();
                                var metaData = Session.Metadata.GetPropertyDefinitionMetadata(propertyDefinition.Type);
                                MapPropertyDefinitionInfo(result, propertyDefinition, metaData);
                                // The condition's target is the concept property source itself,
                                // while PropertyName uses its display name.
                                result.SearchConditionTargetQualifier = Mapper.Map<IConceptPropertySource, IdentifiableObject>(source);
                                result.PropertyName = source.DisplayName;
                                result.ConceptName = concept.GetName();
                                result.IsConceptedProperty = true;
                                break;
                            }
                        // A bare property definition gets no target qualifier and no concept name,
                        // and its metadata is read from the definition itself rather than from
                        // Session.Metadata.
                        case IPropertyDefinition propertyDefinition:
                            {
                                MapPropertyDefinitionInfo(result, propertyDefinition, propertyDefinition.GetMetadata());
                                result.PropertyName = propertyDefinition.Name;
                                result.ConceptName = String.Empty;
                                result.IsConceptedProperty = false;
                                break;
                            }
                        case INestedContractPropertySourceWrapper nestedPropertySource:
                            {
                                var propertyDefinition = nestedPropertySource.NestedItem.GetPropertyDefinition();
                                var metaData = Session.Metadata.GetPropertyDefinitionMetadata(propertyDefinition.Type);
                                MapPropertyDefinitionInfo(result, propertyDefinition, metaData);
                                result.SearchConditionTargetQualifier = Mapper.Map<INestedContractPropertySourceWrapper, IdentifiableObject>(nestedPropertySource);
                                // The display name joins contract and nested item, e.g. contract
                                // "Pump" and item "Length" give "Pump: Length"; the concept name
                                // is the contract of the containing item.
                                result.PropertyName = nestedPropertySource.Contract.GetName() + ": " + nestedPropertySource.NestedItem.DisplayName;
                                result.ConceptName = nestedPropertySource.ContainingItem.Contract.GetName();
                                result.IsConceptedProperty = true;
                                break;
                            }
                        case ITablePropertyDefinitionColumn columnSource:
                            {
                                // Table columns are named "contract: column" like nested sources,
                                // but count as not concepted and carry an empty concept name.
                                var propertyDefinition = columnSource.GetPropertyDefinition();
                                var metaData = Session.Metadata.GetPropertyDefinitionMetadata(propertyDefinition.Type);
                                MapPropertyDefinitionInfo(result, propertyDefinition, metaData);
                                result.SearchConditionTargetQualifier = Mapper.Map<ITablePropertyDefinitionColumn, IdentifiableObject>(columnSource);
                                result.PropertyName = columnSource.Contract.GetName() + ": " + columnSource.DisplayName;
                                result.ConceptName = string.Empty;
                                result.IsConceptedProperty = false;
                                break;
                            } default:
                            break;
                    }
                }
                catch
                {
                    return new SearchCondition();
                }
                return result;
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<List<ComparingCondition>> GetComparingConditions(int linkDefinitionEndId, CancellationToken cancellationToken = default)
        {
            // Builds one comparing condition per comparing-condition definition of the link
            // definition that owns the given end; an unknown end id throws DataNotFoundException.
            return await Run(() =>
            {
                var linkDefinitionEnd = Session.Objects.Get<ILinkDefinitionEnd>(CreateIdentifier(linkDefinitionEndId, IdentifiableObjectType.LinkDefinitionEnd));
                if (linkDefinitionEnd == null)
                {
                    throw DataNotFoundException.LinkDefinitionEnd();
                }

                var result = new List<ComparingCondition>();
                foreach (var compCondDef in linkDefinitionEnd.Definition.ComparingConditionDefinitions)
                {
                    // Each definition has a source and a destination side; the source side is used
                    // when its link definition end is the requested one, and the destination side
                    // in every other case.
                    var linkDefinitionEndSide = compCondDef.Source.LinkDefinitionEnd.ObjectId == linkDefinitionEndId ? compCondDef.Source : compCondDef.Destination;
                    var compCondition = Map<IComparingConditionDefinition, ComparingCondition>(linkDefinitionEndSide.ComparingConditionDefinition);
                    // Mandatory conditions start enabled and optional ones start disabled.
                    compCondition.IsEnabled = compCondition.IsMandatory;

                    // Only the first property qualifier of the side is used; First throws
                    // InvalidOperationException when the side has none.
                    var propertyQualifier = linkDefinitionEndSide.PropertyQualifiers.First();
                    switch (propertyQualifier)
                    {
                        case IConceptPropertySource source:
                            {
                                var propertyDefinition = source.GetPropertyDefinition();
                                compCondition.PropertyDefinition = Mapper.Map<IPropertyDefinition, PropertyDefinitionWithItems>(propertyDefinition);
                                break;
                            }
                        case IPropertyDefinition propertyDefinition:
                            {
                                compCondition.PropertyDefinition = Mapper.Map<IPropertyDefinition, PropertyDefinitionWithItems>(propertyDefinition);
                                break;
                            }
                        default:
                            // A qualifier that is neither a concept property source nor a property
                            // definition aborts the whole list with an invalid-type error.
                            throw DataNotFoundException.InvalidType();
                    }

                    result.Add(compCondition);
                }

                return result;
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IPaginatedList> GetSearchResultAsync(IIdentifiableObject requestSearchArea, IComplexConditionRequest requestCondition, IAblePropertyValuesRequest values, int pageNumber, int pageSize, bool fastSearch = false, CancellationToken cancellationToken = default)
        {
            // When no search area is given, the search runs over the object with identifier 1 of
            // type AllStandardReferences, which is the same default scope used for stored conditions
            // that have no owner scope.
            var ownerScope = requestSearchArea != null ?
                              Session.Objects.Get<IPropertyOwnerScope>(requestSearchArea.ObjectId.CreateIdentifier((int)requestSearchArea.TypeId)) ?? throw DataNotFoundException.PropertyOwnerScope() :
                              Session.Objects.Get<IPropertyOwnerScope>(1.CreateIdentifier(Welletec.Polynom.Api.ObjectType.AllStandardReferences));

            // The page is computed by ProcessSearch, which may reuse the enumerator left by the
            // previous call, and is then converted back to the request model.
            return TicketModels.ToSearchResults(await ProcessSearch(ownerScope, TicketModels.ToComplexCondition(requestCondition), PropertyModels.ToOldValues(values), pageNumber, pageSize));
        }

        /// <inheritdoc/>
        public async Task<IPaginatedList> GetComplexOwnerScopeSearchResultAsync(IGroupedPropertyOwnerScope groupedOwnerScope, IComplexConditionRequest requestCondition, IAblePropertyValuesRequest values, int pageNumber, int pageSize, bool fastSearch = false, CancellationToken cancellationToken = default)
        {
            // The grouped scope is folded into one IPropertyOwnerScope by
            // ProcessComplexOwnerScope; from then on paging works as for a single scope, including
            // reuse of the cursor when the folded scope equals the previous one.
            var ownerScope = ProcessComplexOwnerScope(TicketModels.ToGroupedOwnerScope(groupedOwnerScope));
            return TicketModels.ToSearchResults(await ProcessSearch(ownerScope, TicketModels.ToComplexCondition(requestCondition), PropertyModels.ToOldValues(values), pageNumber, pageSize));
        }

        /// <inheritdoc/>
        public async Task<M.IPropertySearchResultObject> GetSearchResultItemAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            return await Run(() =>
            {
                // One object is shown the way a search result page shows it.
                var propertyOwner = Session.Objects.Get<IPropertyOwner>(CreateIdentifier(request.ObjectId, (int)request.TypeId)) ?? throw DataNotFoundException.PropertyOwner();
                // index only feeds the ref parameter of ProcessSearchResultItem; its value is not
                // read afterwards.
                var items = new List<PropertySearchResultObject>();
                var index = 0;
                ProcessSearchResultItem(items, propertyOwner, ref index, Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly);
                // An owner filtered out by applicability, or because it is an ApplicabilityNode,
                // produces no row and is reported as not found.
                return items.Count == 0 ? throw DataNotFoundException.PropertyOwner() : TicketModels.ToSearchResult(items[0]);
            }, cancellationToken);
        }

        /// <summary>
        /// Serves one page of results covering the zero-based positions pageSize*(pageNumber-1) up
        /// to pageSize*pageNumber-1 of the enumerated owners; pageSize 0 together with pageNumber 0
        /// returns every item.
        /// </summary>
        private async Task<PaginatedList<PropertySearchResultObject>> ProcessSearch(IPropertyOwnerScope ownerScope, ComplexCondition requestCondition, AblePropertyValues values, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                var items = new List<PropertySearchResultObject>();

                #region Отдача дополнительных страниц (подгрузка страниц)
                // The search runs again unless this call asks for the page right after the last
                // one served, with an equal scope and a condition serializing to the same JSON;
                // page 1 or lower always starts over.
                if (pageNumber < 2 ||
                    pageNumber != _pageNumberSearchResult + 1 ||
                    !_requestSearchArea.Equals(ownerScope) ||
                    !JsonSerializer.Serialize(requestCondition).Equals(JsonSerializer.Serialize(_requestCondition)))
                {
                    // The result's items are read one at a time through an enumerator kept in a
                    // field, so a later page can continue from the same position.
                    var searchResult = SearchConditionsHelper.GetSearchResult(Session, ownerScope, requestCondition, values, _fileManagerService).GetPropertyOwnerScopeItems<IPropertyOwner>(false);
                    // The new scope and condition are remembered so the next call can check
                    // whether it continues this search.
                    _requestSearchArea = ownerScope;
                    _requestCondition = requestCondition;
                    _searchResultEnumerator = searchResult.GetEnumerator();
                    var i = 1;
                    // The first MoveNext puts the cursor on item 1, then the loop moves once per
                    // item of the earlier pages. Example: pageSize 10 and pageNumber 3 give 20
                    // more moves, leaving Current on item 21, the first item of page 3; the loop
                    // stops early when the result runs out.
                    _searchResultEnumerator.MoveNext();
                    for (; i <= (pageSize * (pageNumber - 1)) && _searchResultEnumerator.MoveNext(); i++)
                    { }
                    // A null Current is treated as an empty result, giving an empty page with
                    // total 0.
                    if (_searchResultEnumerator.Current == null)
                    {
                        return new PaginatedList<PropertySearchResultObject>(items, 0, pageNumber, pageSize);
                    }
                }
                #endregion

                // setIndex counts positions consumed, starting at the first position of the page;
                // its final value is the total handed to PaginatedList.
                var setIndex = pageSize * (pageNumber - 1);
                var viewApplicableOnly = Session.SecurityManager.CurrentUser.Options.ViewApplicableOnly;

                //обрабатываем первый элемент если уже загадрузили вторую страницу
                ProcessSearchResultItem(items, ref setIndex, viewApplicableOnly);

                // && binds tighter than ||, so the loop reads to the end when pageSize and
                // pageNumber are both 0 and otherwise stops once setIndex reaches
                // pageSize*pageNumber. Example: pageSize 10, pageNumber 3: setIndex starts at 20,
                // the current item makes it 21 and nine more items bring it to 30. Filtered items
                // still advance setIndex, so a page can hold fewer than pageSize rows.
                while ((pageSize == 0 && pageNumber == 0 || setIndex < (pageSize * pageNumber)) &&
                       _searchResultEnumerator.MoveNext())
                {
                    ProcessSearchResultItem(items, ref setIndex, viewApplicableOnly);
                }

                // One extra MoveNext tells whether another page exists and leaves Current on that
                // page's first item, ready for a follow-up call.
                var hasNext = _searchResultEnumerator.MoveNext();
                _pageNumberSearchResult = pageNumber;
                // The total passed is setIndex, the number of positions read up to the end of this
                // page, not the count of all results.
                return new PaginatedList<PropertySearchResultObject>(items, setIndex, pageNumber, pageSize, hasNext);
            }, cancellationToken);
        }

        /// <summary>
        /// Folds a grouped scope into one scope: direct scopes first, then nested groups, each
        /// combined with the result so far by intersection when IntersectionType is true and by
        /// union otherwise. Example: an intersecting group of A and B with a nested union group of
        /// C and D gives (A ∩ B) ∩ (C ∪ D). A group with no scopes and no nested groups yields
        /// null.
        /// </summary>
        private IPropertyOwnerScope ProcessComplexOwnerScope(GroupedPropertyOwnerScope groupedPropertyOwnerScope)
        {
            IPropertyOwnerScope retVal = null;

            foreach (var identifiableObjectOwnerScope in groupedPropertyOwnerScope.OwnerScopes)
            {
                // Every listed scope must resolve in the session; one unknown id fails the whole
                // fold.
                var ownerScope = Session.Objects.Get<IPropertyOwnerScope>(identifiableObjectOwnerScope.ObjectId.CreateIdentifier(identifiableObjectOwnerScope.TypeId)) ?? throw DataNotFoundException.PropertyOwnerScope();
                if (retVal == null)
                {
                    retVal = ownerScope;
                }
                else if (groupedPropertyOwnerScope.IntersectionType)
                {
                    retVal = retVal.Intersect(ownerScope);
                }
                else
                {
                    retVal = retVal.Union(ownerScope);
                }
            }

            foreach (var innerGroupedPropertyOwnerScope in groupedPropertyOwnerScope.GroupedOwnerScopes)
            {
                // Nested groups are folded recursively with their own IntersectionType, so each
                // level can choose intersection or union independently.
                var ownerScope = ProcessComplexOwnerScope(innerGroupedPropertyOwnerScope);

                // When the group has no direct scopes, the first nested result seeds the fold.
                if (retVal == null)
                {
                    retVal = ownerScope;
                }
                else if (groupedPropertyOwnerScope.IntersectionType)
                {
                    retVal = retVal.Intersect(ownerScope);
                }
                else
                {
                    retVal = retVal.Union(ownerScope);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Works on the enumerator's current item, so it may only be called while
        /// _searchResultEnumerator points at an item.
        /// </summary>
        private void ProcessSearchResultItem(List<PropertySearchResultObject> items, ref int endIndex, bool viewApplicableOnly)
            => ProcessSearchResultItem(items, _searchResultEnumerator.Current.PropertyOwner, ref endIndex, viewApplicableOnly);

        /// <summary>
        /// Adds at most one row for an owner and increments endIndex on every return, whether or
        /// not a row was added, so callers count positions rather than rows. A null owner throws a
        /// not-found error before the index changes.
        /// </summary>
        private void ProcessSearchResultItem(List<PropertySearchResultObject> items, IPropertyOwner propertyOwner, ref int endIndex, bool viewApplicableOnly)
        {
            if (propertyOwner == null)
            {
                throw DataNotFoundException.PropertyOwner();
            }

            // When the user's option to view applicable objects only is on, objects whose
            // Applicability is Forbidden are skipped. Objects that have no applicability always pass
            // this check.
            if (!viewApplicableOnly || propertyOwner is not IApplicableApiObject applicableObject || applicableObject.Applicability != Welletec.Polynom.Api.Applicability.Forbidden)
            {
                // Owners whose object type name is ApplicabilityNode never produce a row.
                if (propertyOwner.ObjectType.ToString() != "ApplicabilityNode")
                {
                    PropertySearchResultObject result;
                    // Обрабатываем связь.
                    if (propertyOwner is ILinkInstance objectInstance)
                    {
                        // A link instance becomes a row with no path of its own, carrying its two
                        // linked elements as inner objects, source first and destination second,
                        // each with its classification path; its icon comes from the source link's
                        // definition end and its applicability is set to Forbidden.
                        result = Mapper.Map<ILinkInstance, PropertySearchResultObject>(objectInstance);
                        result.Path = null;
                        result.InnerObjects = new List<ClassifiableObject>();
                        var innerObject = Mapper.Map<IElement, ClassifiableObject>(objectInstance.SourceLinkableItem.LinkedElement);
                        innerObject.Path = ClassificationObjectRepository.GetPath(objectInstance.SourceLinkableItem.LinkedElement, Mapper);
                        result.InnerObjects.Add(innerObject);

                        innerObject = Mapper.Map<IElement, ClassifiableObject>(objectInstance.DestinationLinkableItem.LinkedElement);
                        innerObject.Path = ClassificationObjectRepository.GetPath(objectInstance.DestinationLinkableItem.LinkedElement, Mapper);
                        result.InnerObjects.Add(innerObject);
                        result.IconCode = (int)LinkRepository.GetIconForLink(objectInstance.SourceLink.LinkDefinitionEnd);
                        result.Applicability = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability.Forbidden;
                    }
                    else
                    {
                        // Обрабатываем табличные свойства
                        if (propertyOwner is ITablePropertyRow row)
                        {
                            // A table row is shown through the object that owns the table.
                            propertyOwner = row.Owner;
                        }
                        // A file is shown through the object owning its files, with the file's
                        // name in front, e.g. file "Drawing" on owner "Valve" gives "Drawing -
                        // Valve"; the name is set only when the owner has one.
                        var prefix = "";
                        if (propertyOwner is IFile file)
                        {
                            prefix = file.Name + " - ";
                            propertyOwner = file.FilesOwner;
                        }
                        result = Mapper.Map<IPropertyOwner, PropertySearchResultObject>(propertyOwner);
                        if (propertyOwner is IAbleToHaveName abtohavename)
                        {
                            result.Name = prefix + abtohavename.Name;
                        }
                        if (propertyOwner is IApplicableApiObject applicableApiObject)
                        {
                            // Applicability is carried across by its integer value, so both enums
                            // have to keep matching numeric values.
                            result.Applicability = (Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability)(int)applicableApiObject.Applicability;
                        }

                        // For table rows and files the path is that of the resolved owner, not of
                        // the row or the file.
                        result.Path = ClassificationObjectRepository.GetPath(propertyOwner, Mapper);
                    }

                    // Обрабатываем теги.
                    if (propertyOwner is IGroupPropertyOwner groupOwner && groupOwner.ParentGroups.Count > 1)
                    {
                        // Extra classification paths are listed only for owners in more than one
                        // parent group; the owner's base group is left out, and each listed path
                        // ends with the group itself.
                        result.MultiClassificationPaths = new List<List<NamedObject>>();
                        foreach (var group in groupOwner.ParentGroups)
                        {
                            if (!group.Equals(groupOwner.OwnerBaseGroup))
                            {
                                var path = ClassificationObjectRepository.GetPath(group, Mapper);
                                var pathEnd = Mapper.Map<IBaseGroup, NamedObject>(group);
                                path.Add(pathEnd);
                                result.MultiClassificationPaths.Add(path);
                            }
                        }
                    }
                    items.Add(result);
                }
            }

            endIndex++;
        }

        /// <inheritdoc/>
        public async Task SaveSearchConditionsAsync(string name, IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest valuesRequest, CancellationToken cancellationToken = default)
        {
            // Converts the request to internal types, rebuilds it as session condition objects and
            // stores it for the current user under the given name, replacing any stored condition
            // with that name.
            var requestCondition = TicketModels.ToComplexCondition(condition);
            var values = PropertyModels.ToOldValues(valuesRequest);
            await Task.Run(() =>
            {
                // The scope must resolve; an unknown one throws before any condition is created.
                var apiOwnerScope = Session.Objects.Get<IPropertyOwnerScope>(ownerScope.ObjectId.CreateIdentifier((int)ownerScope.TypeId)) ?? throw DataNotFoundException.PropertyOwnerScope();
                var conditions = new List<ICondition>();
                // Each top-level condition becomes one session condition of the first kind it
                // carries, checked as simple, complex, compatibility by property value, then
                // compatibility by element; a condition carrying none of them is dropped.
                foreach (var condition in requestCondition.Conditions)
                {
                    if (condition.SimpleCondition != null)
                    {
                        var apiSimpleCondition = SearchConditionsHelper.CreateSimpleCondition(Session, condition.SimpleCondition, values, true);
                        apiSimpleCondition.Enabled = condition.Enabled;
                        conditions.Add(apiSimpleCondition);
                    }
                    else if (condition.ComplexCondition != null)
                    {
                        // Nested conditions are stored as simple conditions always joined with
                        // And; a null entry still yields a simple condition, built from an empty
                        // SimpleCondition and disabled.
                        var simpleConditions = new List<ISimpleCondition>();
                        foreach (var cond in condition.ComplexCondition.Conditions)
                        {
                            var apiSimpleCondition = SearchConditionsHelper.CreateSimpleCondition(Session, cond?.SimpleCondition ?? new SimpleCondition(), values, false);
                            apiSimpleCondition.Enabled = cond?.Enabled ?? false;
                            simpleConditions.Add(apiSimpleCondition);
                        }
                        var apiComplexCondition = Session.Objects.CreateComplexCondition(Welletec.Polynom.Api.IntersectionType.And, simpleConditions);
                        apiComplexCondition.Enabled = condition.Enabled;
                        conditions.Add(apiComplexCondition);
                    }
                    else if (condition.CompatibilityConditionForPropValue != null)
                    {
                        var apiCompCondition = SearchConditionsHelper.CreatePropValueCompatibilityCondition(Session, condition.CompatibilityConditionForPropValue, values, true);
                        apiCompCondition.Enabled = condition.Enabled;
                        conditions.Add(apiCompCondition);
                    }
                    else if (condition.CompatibilityConditionForElement != null)
                    {
                        var apiCompCondition = SearchConditionsHelper.CreateElementCompatibilityCondition(Session, condition.CompatibilityConditionForElement);
                        apiCompCondition.Enabled = condition.Enabled;
                        conditions.Add(apiCompCondition);
                    }
                }

                // The top-level join is And when IntersectionType is true and Or otherwise.
                var apiRequestCondition = Session.Objects.CreateComplexCondition(requestCondition.IntersectionType ? Welletec.Polynom.Api.IntersectionType.And : Welletec.Polynom.Api.IntersectionType.Or, conditions);

                var user = Session.SecurityManager.CurrentUser.Options;
                // Deleting the old condition and creating the new one share one transaction, so on
                // any exception both are rolled back and the exception is rethrown.
                var transaction = Session.Objects.StartTransaction();
                try
                {
                    // Names are compared exactly and only the first stored condition with this
                    // name is deleted; the list is read by blocking on the async method inside
                    // this worker task.
                    var storedCondition = GetStoredConditionsListAsync(cancellationToken).Result.Find(storedCondition => storedCondition.Name == name);
                    if (storedCondition != null)
                    {
                        Session.Objects.Get<IStoredCondition>(CreateIdentifier(storedCondition.ObjectId, (int)storedCondition.TypeId)).Delete();
                    }
                    user.CreateStoredCondition(name, apiRequestCondition, apiOwnerScope);
                    transaction.Commit();
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw;
                }

            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<List<INamedObject>> GetStoredConditionsListAsync(CancellationToken cancellationToken = default)
        {
            // Lists the current user's stored conditions as named objects, in the order the user
            // options return them.
            return await Task.Run(() =>
            {
                var retVal = new List<INamedObject>();

                foreach (var storedCondition in Session.SecurityManager.CurrentUser.Options.StoredConditions)
                {
                    var storedConditionInfo = Mapper.Map<IStoredCondition, NamedObject>(storedCondition);

                    retVal.Add(TicketModels.ToNamed(storedConditionInfo));
                }

                return retVal;
            }, cancellationToken);
        }

        /// <summary>
        /// Rebuilds an internal ComplexCondition from a stored session condition, recursing into
        /// nested complex conditions; IntersectionType becomes true only for And. Condition kinds
        /// other than the four handled here are not added.
        /// </summary>
        private ComplexCondition GetComplexCondition(IComplexCondition apiComplexCondition, AblePropertyValues values)
        {
            var retVal = new ComplexCondition()
            {
                IntersectionType = apiComplexCondition.IntersectionType == Welletec.Polynom.Api.IntersectionType.And ? true : false,
                Conditions = new List<Condition>()
            };
            foreach (var apiCondition in apiComplexCondition.Conditions)
            {
                var condition = new Condition() { Enabled = apiCondition.Enabled };
                switch (apiCondition)
                {
                    case ISimpleCondition apiSimpleCondition:
                        var simpleCondition = Mapper.Map<ISimpleCondition, SimpleCondition>(apiSimpleCondition);
                        // The same values object is passed to every value mapping in the tree,
                        // nested conditions included.
                        simpleCondition.Value = (IdentifiableObject)Mapper.Map(apiSimpleCondition.Value, values, null, null);
                        // A condition with a specific target keeps that target; otherwise its
                        // property definition alone identifies what is searched.
                        if (apiSimpleCondition.SearchConditionTargetQualifier != null)
                            simpleCondition.SearchConditionTargetQualifier = Mapper.Map<IApiObject, IdentifiableObject>(apiSimpleCondition.SearchConditionTargetQualifier);
                        else
                            simpleCondition.PropertyDefinition = Mapper.Map<IApiObject, IdentifiableObject>(apiSimpleCondition.Definition);
                        condition.SimpleCondition = simpleCondition;
                        retVal.Conditions.Add(condition);
                        break;
                    case IComplexCondition apiNestedComplexCondition:
                        condition.ComplexCondition = GetComplexCondition(apiNestedComplexCondition, values);
                        retVal.Conditions.Add(condition);
                        break;
                    case ICompatibilityConditionForPropValue apiCompatibilityCondition:
                        // Each comparing condition's property value is mapped with the same values
                        // object as the simple conditions.
                        var compatibilityCondition = Mapper.Map<ICompatibilityConditionForPropValue, CompatibilityConditionForPropValue>(apiCompatibilityCondition);
                        compatibilityCondition.ComparingConditions = new List<ComparingConditionForPropValue>();
                        foreach (var apiPropValue in apiCompatibilityCondition.ComparingConditions)
                        {
                            var comparingCondition = Mapper.Map<IComparingConditionForPropValue, ComparingConditionForPropValue>(apiPropValue);
                            comparingCondition.PropertyValue = (IdentifiableObject)Mapper.Map(apiPropValue.PropertyValue, values, null, null);
                            compatibilityCondition.ComparingConditions.Add(comparingCondition);
                        }
                        condition.CompatibilityConditionForPropValue = compatibilityCondition;
                        retVal.Conditions.Add(condition);
                        break;
                    case ICompatibilityConditionForElement apiCompatibilityCondition:
                        var compatibilityConditionForElement = Mapper.Map<ICompatibilityConditionForElement, CompatibilityConditionForElement>(apiCompatibilityCondition);
                        condition.CompatibilityConditionForElement = compatibilityConditionForElement;
                        retVal.Conditions.Add(condition);
                        break;
                }
            }
            return retVal;
        }

        /// <inheritdoc/>
        public async Task<M.IStoredCondition> GetStoredConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var storedConditionId = request.ObjectId;
            return TicketModels.ToStoredCondition(await Task.Run(() =>
            {
                var apiStoredCondition = Session.Objects.Get<IStoredCondition>(CreateIdentifier(storedConditionId, IdentifiableObjectType.StoredCondition));
                // An unknown id throws a plain DataNotFoundException.
                if (apiStoredCondition == null)
                {
                    throw new DataNotFoundException();
                }

                var retVal = new StoredCondition();

                // A stored condition whose root is not a complex condition comes back as a
                // StoredCondition with only its default values.
                if (apiStoredCondition.Condition is not IComplexCondition apiComplexCondition)
                {
                    return retVal;
                }

                // retVal.Values is handed down, so values met while rebuilding the tree are mapped
                // with the result's own values object.
                retVal.Condition = GetComplexCondition(apiComplexCondition, retVal.Values);
                var ownerScope = apiStoredCondition.OwnerScope;
                // A stored condition without a scope falls back to the default scope of object 1,
                // type AllStandardReferences.
                if (ownerScope == null)
                {
                    retVal.OwnerScope = new IdentifiableObject() { ObjectId = 1, TypeId = IdentifiableObjectType.AllStandardReferences };
                }
                else
                {
                    retVal.OwnerScope = Mapper.Map<IApiObject, IdentifiableObject>(ownerScope);
                }
                return retVal;
            }, cancellationToken));
        }

        /// <inheritdoc/>
        public async Task DeleteStoredConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default)
        {
            var storedConditionId = request.ObjectId;
            await Task.Run(() =>
            {
                var storedCondition = Session.Objects.Get<IStoredCondition>(CreateIdentifier(storedConditionId, IdentifiableObjectType.StoredCondition));
                if (storedCondition == null)
                {
                    throw new DataNotFoundException();
                }

                // The delete runs inside Repository.Transaction; an unknown id throws before it
                // starts.
                Repository.Transaction(Session, () => storedCondition.Delete());
            }, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<IPaginatedList> GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId, int pageNumber, int pageSize, CancellationToken cancellationToken = default)
        {
            // Finds elements compatible with a given element through a link definition end: one
            // enabled element-compatibility condition, using every comparing condition definition
            // of that end, is paged over the scope of object 1 of type AllStandardReferences.
            return TicketModels.ToSearchResults(await Run(() =>
            {
                var apiOwnerScope = Session.Objects.Get<IPropertyOwnerScope>(CreateIdentifier(1, IdentifiableObjectType.AllStandardReferences));
                var apiCompabilityCondition =  new ComplexCondition
                {
                    Conditions = new List<Condition>
                    {
                        new Condition
                        {
                            Enabled = true,
                            CompatibilityConditionForElement = new CompatibilityConditionForElement
                            {
                                ElementId = elementId,
                                LinkDefinitionEnd = new IdentifiableObject
                                {
                                    ObjectId = linkDefinitionEndId,
                                    TypeId = IdentifiableObjectType.LinkDefinitionEnd,
                                },
                                EnabledComparingConditionDefinitions = SearchConditionsHelper.AllComparingConditionDefinitions(Session, linkDefinitionEndId)
                            },
                        },
                    },
                };
                // Shares the paging cursor with the other searches, so a search with another scope
                // or condition run in between makes the next page start over; the inner task is
                // waited for by blocking on Result.
                return ProcessSearch(apiOwnerScope, apiCompabilityCondition, new AblePropertyValues(), pageNumber, pageSize, cancellationToken).Result;
            }, cancellationToken));
        }
    }
}
