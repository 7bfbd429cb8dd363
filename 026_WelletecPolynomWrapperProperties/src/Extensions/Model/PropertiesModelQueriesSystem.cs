/*
 * Builds search queries and contract lists that describe which model objects fall inside a
 * property scope, using only the injected object manager and model objects factory. The methods
 * returning ISearchQuery lists hand back queries that have not been run. The base methods pick
 * owner kinds by testing the generic TPropertyOwner against concrete types, and the higher methods
 * call them and extend each query with joins, filters and Distinct. The methods returning
 * IContract lists instead run their queries at once through Execute, merge the contract data, turn
 * each item into a model object through the factory and remove duplicates. No state is kept
 * besides the two injected references.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model
{
    /// <inheritdoc />
    public class PropertiesModelQueriesSystem : IPropertiesModelQueriesSystem
    {
        /// <inheritdoc />
        public PropertiesModelQueriesSystem(
            ICoreObjectManager objectManager,
            IModelObjectsFactory modelObjectsFactory)
        {
            // Both collaborators are stored as given, with no null check, and every method reads
            // them from these fields.
            _objectManager = objectManager;
            // The factory is used only by the contract methods, to turn executed IContractData
            // into model objects.
            _modelObjectsFactory = modelObjectsFactory;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestLinkInstanceAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Holds zero to three queries. It stays empty when TPropertyOwner matches neither
            // TablePropertyRow nor LinkInstance, and the callers that loop over this list then add
            // nothing from link instances.
            var resultList = new List<ISearchQuery>();

            // IsAssignableFrom is true when TablePropertyRow is TPropertyOwner itself or derives
            // from or implements it. The two branches here are independent, so a wide
            // TPropertyOwner that both types share takes both and yields three queries.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                // Two table-row variants are built, one joined by contract and one by direct
                // assignment. Both are kept, so a row tied to a link instance either way stays in
                // scope.
                var linkInstanceContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<LinkInstanceData>();
                var linkInstanceDirectAssignedSubjectQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<LinkInstanceData>();

                resultList.Add(linkInstanceContractedFromTableRowQuery);
                resultList.Add(linkInstanceDirectAssignedSubjectQuery);
            }

            // Asking for LinkInstance adds a plain select over all LinkInstanceData, with no join.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(LinkInstance)))
                resultList.Add(_objectManager.Select(typeof(LinkInstanceData)));

            // Nothing is executed here; callers extend the returned queries or run them later.
            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestElementAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Element scope combines four parts: elements reached from link-instance queries at
            // the source end, the same at the destination end, plain elements, and table rows tied
            // to elements. For a TPropertyOwner that every branch matches, the link method gives 3
            // queries. That makes 3 source joins, 3 destination joins, 1 plain select and 2
            // table-row queries, 9 queries in all.
            var resultList = new List<ISearchQuery>();

            // Each loop calls the link method again and joins that call's own queries. The
            // source-end and destination-end joins are therefore built from separate lists rather
            // than by extending one list twice.
            foreach (var linkInstanceQuery in RequestLinkInstanceAsScopeQueries<TPropertyOwner>())
            {
                var elementFromLinkInstanceSrcLinkQuery =
                    linkInstanceQuery.JoinElementByLinkInstanceSrcLink();
                resultList.Add(elementFromLinkInstanceSrcLinkQuery);
            }

            // Mirrors the first pass with the destination-link join. Dropping either pass would
            // leave out elements reached only through that end of a link.
            foreach (var linkInstanceQuery in RequestLinkInstanceAsScopeQueries<TPropertyOwner>())
            {
                var elementFromLinkInstanceDstLinkQuery =
                    linkInstanceQuery.JoinElementByLinkInstanceDstLink();
                resultList.Add(elementFromLinkInstanceDstLinkQuery);
            }

            // Plain elements are selected without joins, only when TPropertyOwner matches Element.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Element)))
                resultList.Add(_objectManager.Select(typeof(ElementData)));

            // Table rows tied to elements, by contract or directly, are added the same way as in
            // the link-instance method.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var elementContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<ElementData>();
                var elementDirectAssignedSubjectQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<ElementData>();

                resultList.Add(elementContractedFromTableRowQuery);
                resultList.Add(elementDirectAssignedSubjectQuery);
            }

            // Order of the list: source joins, destination joins, the plain select, then the
            // table-row queries.
            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestGroupAsScopeQueriesWhereGroupIsIn<TPropertyOwner>(
            IList<IGroup> groups)
            where TPropertyOwner : IPropertyOwner
        {
            // Group scope is built in four passes over element queries. Each pass calls
            // RequestElementAsScopeQueries afresh, maps every query through its own join chain and
            // wraps each result in Distinct. With the 9 element queries from the example above,
            // the four passes add 36 queries. A TPropertyOwner that also matches Group and
            // TablePropertyRow adds 1 and 2 more, 39 in all.
            var resultList = RequestElementAsScopeQueries<TPropertyOwner>()
                .Select(elementQuery =>
                    elementQuery.JoinMultiGroupByGroupPropertyOwnerWhereBaseGroupIsIn<GroupData, ElementData>(groups))
                .Select(query => query.Distinct())
                .ToList();

            // Second pass: the groups argument is not given to the owner join. It is applied only
            // after the child-groups join, so membership is tested on the child-group chain
            // instead of on the directly joined group.
            resultList.AddRange(RequestElementAsScopeQueries<TPropertyOwner>()
                .Select(elementQuery =>
                    elementQuery.JoinMultiGroupByGroupPropertyOwner<GroupData, ElementData>()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<GroupData>(groups))
                .Select(query => query.Distinct()));

            // Third and fourth passes repeat the first two through the multi-catalogization joins.
            // Each route, direct owner join or catalogization, thus gets one variant filtered at
            // the join and one filtered after the child-groups join.
            resultList.AddRange(RequestElementAsScopeQueries<TPropertyOwner>()
                .Select(elementQuery =>
                    elementQuery.JoinMultiGroupByGroupPropertyOwnerThroughMultiCatalogizationWhereBaseGroupIsIn<ElementData>(groups))
                .Select(query => query.Distinct()));

            resultList.AddRange(RequestElementAsScopeQueries<TPropertyOwner>()
                .Select(elementQuery =>
                    elementQuery.JoinMultiGroupByGroupPropertyOwnerThroughMultiCatalogization<ElementData, GroupData>()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<GroupData>(groups))
                .Select(query => query.Distinct()));

            // Groups themselves join the scope only when TPropertyOwner matches Group. This select
            // starts from the object manager, not from element queries, and is also made Distinct.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Group)))
            {
                var groupData = _objectManager.SelectChildBaseGroupsWhereBaseGroupIsIn<GroupData>(groups);
                resultList.Add(groupData.Distinct());
            }

            // Table rows tied to groups, by contract or directly, are joined through child groups
            // and filtered by the same list. Each of the two is wrapped in Distinct.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var query =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<GroupData>()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<GroupData>(groups);

                var assignedDirectlyQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<GroupData>()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<GroupData>(groups);

                resultList.Add(query.Distinct());
                resultList.Add(assignedDirectlyQuery.Distinct());
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestCatalogAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Catalog scope first joins every element query to catalogs through groups. It then
            // adds catalogs of all groups and catalogs of table rows tied to groups. The
            // element-derived queries come first in the list.
            var resultList = new List<ISearchQuery>();

            foreach (var elementQuery in RequestElementAsScopeQueries<TPropertyOwner>())
            {
                var catalog = elementQuery.JoinCatalogByGroupPropertyOwner<ElementData, GroupData, CatalogData>();
                resultList.Add(catalog);
            }

            // Every GroupData is selected, with no group filter, and joined to its base catalog.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Group)))
            {
                var catalogQuery = _objectManager.Select(typeof(GroupData))
                    .JoinBaseCatalogByBaseGroup<GroupData, CatalogData>();
                resultList.Add(catalogQuery);
            }

            // Table rows pointing at groups are carried on to the groups' base catalogs, one query
            // per kind of tie.
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var catalogContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<GroupData>()
                        .JoinBaseCatalogByBaseGroup<GroupData, CatalogData>();
                var catalogDirectAssignedSubjectQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<GroupData>()
                        .JoinBaseCatalogByBaseGroup<GroupData, CatalogData>();

                resultList.Add(catalogContractedFromTableRowQuery);
                resultList.Add(catalogDirectAssignedSubjectQuery);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestCatalogAsScopeQueriesWhereCatalogIs<TPropertyOwner>(
            ICatalog catalog)
            where TPropertyOwner : IPropertyOwner
        {
            // Filters each catalog scope query to the given catalog and applies Distinct, keeping
            // the count and order of RequestCatalogAsScopeQueries. With all branches matched that
            // is 9 + 1 + 2 = 12 queries.
            var resultList = new List<ISearchQuery>();

            foreach (var baseQuery in RequestCatalogAsScopeQueries<TPropertyOwner>())
            {
                var distinct = baseQuery.WhereCatalogIs(catalog)
                    .Distinct();
                resultList.Add(distinct);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestFileAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // File scope has no joins through other owners: only plain files and table rows tied
            // to files.
            var resultList = new List<ISearchQuery>();

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Documents.File)))
                resultList.Add(_objectManager.Select(typeof(FileData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var fileContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<FileData>();
                var fileDirectAssignedQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<FileData>();

                resultList.Add(fileContractedFromTableRowQuery);
                resultList.Add(fileDirectAssignedQuery);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestDocumentAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Document scope first joins each file query to its document, then adds plain
            // documents and table rows tied to documents. For a TPropertyOwner that every branch
            // matches, that is 3 + 1 + 2 = 6 queries.
            var resultList = new List<ISearchQuery>();

            foreach (var fileQuery in RequestFileAsScopeQueries<TPropertyOwner>())
            {
                var documentFromFileQuery = fileQuery.JoinDocumentByFile();
                resultList.Add(documentFromFileQuery);
            }

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Document)))
                resultList.Add(_objectManager.Select(typeof(DocumentData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var documentContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<DocumentData>();
                var documentDirectAssignedQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<DocumentData>();

                resultList.Add(documentContractedFromTableRowQuery);
                resultList.Add(documentDirectAssignedQuery);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestDocumentGroupAsScopeQueriesWhereDocumentGroupIsIn<TPropertyOwner>(
            IList<IDocumentGroup> documentGroups)
            where TPropertyOwner : IPropertyOwner
        {
            // Three passes over document queries, each calling RequestDocumentAsScopeQueries
            // afresh and wrapping every result in Distinct. With 6 document queries that gives 18.
            // Every query here starts from a document scope query; no separate group select or
            // table-row query is added.
            var resultList = RequestDocumentAsScopeQueries<TPropertyOwner>()
                .Select(documentQuery =>
                    documentQuery.JoinMultiGroupByGroupPropertyOwnerWhereBaseGroupIsIn<DocumentGroupData, DocumentData>(
                        documentGroups))
                .Select(query => query.Distinct())
                .ToList();
            // The document-group list is applied only after the child-groups join, as in the
            // second group pass.
            resultList.AddRange(RequestDocumentAsScopeQueries<TPropertyOwner>()
                .Select(documentQuery =>
                    documentQuery.JoinMultiGroupByGroupPropertyOwner<DocumentGroupData, DocumentData>()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<DocumentGroupData>(documentGroups))
                .Select(query => query.Distinct()));
            // Catalogization route for document groups. The lambda parameter named elementQuery
            // holds a document query here.
            resultList.AddRange(RequestDocumentAsScopeQueries<TPropertyOwner>()
                .Select(elementQuery =>
                    elementQuery.JoinMultiGroupByGroupPropertyOwnerThroughMultiCatalogization<DocumentData, DocumentGroupData>()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<DocumentGroupData>(documentGroups))
                .Select(query => query.Distinct()));

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestDocumentCatalogAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Document catalogs come only from document queries joined through document groups.
            // The count equals that of RequestDocumentAsScopeQueries.
            var resultList = new List<ISearchQuery>();

            foreach (var documentQuery in RequestDocumentAsScopeQueries<TPropertyOwner>())
            {
                var catalog = documentQuery
                    .JoinCatalogByGroupPropertyOwner<DocumentData, DocumentGroupData, DocumentCatalogData>();
                resultList.Add(catalog);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestDocumentCatalogAsScopeQueriesWhereDocumentCatalogIs<TPropertyOwner>(
            IDocumentCatalog documentCatalog)
            where TPropertyOwner : IPropertyOwner
        {
            // One filtered, deduplicated query per document catalog query, in the same order.
            var resultList = new List<ISearchQuery>();

            foreach (var baseQuery in RequestDocumentCatalogAsScopeQueries<TPropertyOwner>())
            {
                var distinct = baseQuery.WhereDocumentCatalogIs(documentCatalog)
                    .Distinct();
                resultList.Add(distinct);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestViewpointAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Viewpoint scope: plain viewpoints plus table rows tied to viewpoints, up to 3
            // queries.
            var resultList = new List<ISearchQuery>();

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Viewpoint)))
                resultList.Add(_objectManager.Select(typeof(ViewpointData)));

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var viewpointContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<ViewpointData>();
                var viewpointDirectAssignedQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<ViewpointData>();

                resultList.Add(viewpointContractedFromTableRowQuery);
                resultList.Add(viewpointDirectAssignedQuery);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestViewpointGroupAsScopeQueriesWhereViewpointGroupIsIn<TPropertyOwner>(
            IList<IViewpointGroup> viewpointGroups)
            where TPropertyOwner : IPropertyOwner
        {
            // Each viewpoint query is joined to its viewpoint groups, then filtered through the
            // child-group join by the given list and made Distinct. The output has one query per
            // viewpoint query.
            var resultList = new List<ISearchQuery>();

            foreach (var viewpointQuery in RequestViewpointAsScopeQueries<TPropertyOwner>())
            {
                var viewpointGroupQuery =
                    viewpointQuery.JoinViewpointGroupByViewpoint()
                        .JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<ViewpointGroupData>(viewpointGroups);
                resultList.Add(viewpointGroupQuery.Distinct());
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestViewpointCatalogAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Viewpoint catalogs are reached directly from viewpoints, one query per viewpoint
            // query, with no Distinct.
            var resultList = new List<ISearchQuery>();

            foreach (var viewpointQuery in RequestViewpointAsScopeQueries<TPropertyOwner>())
            {
                var catalog = viewpointQuery.JoinViewpointCatalogByViewpoint();
                resultList.Add(catalog);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestViewpointCatalogAsScopeQueriesWhereViewpointCatalogIs<TPropertyOwner>(
            IViewpointCatalog viewpointCatalog)
            where TPropertyOwner : IPropertyOwner
        {
            // One filtered, deduplicated query per viewpoint catalog query, in the same order.
            var resultList = new List<ISearchQuery>();

            foreach (var baseQuery in RequestViewpointCatalogAsScopeQueries<TPropertyOwner>())
            {
                var distinct = baseQuery.WhereViewpointCatalogIs(viewpointCatalog)
                    .Distinct();
                resultList.Add(distinct);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestReferenceAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Reference scope merges three catalog families, each joined to references by its own
            // join. For a TPropertyOwner that every branch matches: 12 catalog, 6 document catalog
            // and 3 viewpoint catalog queries give 21 reference queries.
            var resultList = new List<ISearchQuery>();

            // Element and group catalogs come first, then document catalogs, then viewpoint
            // catalogs.
            foreach (var query in RequestCatalogAsScopeQueries<TPropertyOwner>())
            {
                var references = query.JoinReferenceByCatalog();
                resultList.Add(references);
            }

            foreach (var query in RequestDocumentCatalogAsScopeQueries<TPropertyOwner>())
            {
                var references = query.JoinReferenceByDocumentCatalog();
                resultList.Add(references);
            }

            foreach (var query in RequestViewpointCatalogAsScopeQueries<TPropertyOwner>())
            {
                var references = query.JoinReferenceByViewpointCatalog();
                resultList.Add(references);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestAllReferencesAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Unlike the other scope methods, this one does no joins. It adds one plain select per
            // owner kind that TPropertyOwner matches, at most seven. It is the only scope method
            // here that selects TablePropertyRowData itself instead of joining rows to their
            // owners.
            var resultList = new List<ISearchQuery>();

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Documents.File)))
                resultList.Add(_objectManager.Select(typeof(FileData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Group)))
                resultList.Add(_objectManager.Select(typeof(GroupData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Document)))
                resultList.Add(_objectManager.Select(typeof(DocumentData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Element)))
                resultList.Add(_objectManager.Select(typeof(ElementData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(LinkInstance)))
                resultList.Add(_objectManager.Select(typeof(LinkInstanceData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
                resultList.Add(_objectManager.Select(typeof(TablePropertyRowData)));
            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(Viewpoint)))
                resultList.Add(_objectManager.Select(typeof(ViewpointData)));

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestElementFactoryTableRowAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Element factory table rows: a plain select when TPropertyOwner matches
            // ElementFactoryTableRow, plus table rows tied to them by contract or directly.
            var resultList = new List<ISearchQuery>();

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(ElementFactoryTableRow)))
                resultList.Add(_objectManager.Select(typeof(ElementFactoryTableRowData)));

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var elementRowsContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<ElementFactoryTableRowData>();
                var elementRowsDirectAssignedQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<ElementFactoryTableRowData>();

                resultList.Add(elementRowsContractedFromTableRowQuery);
                resultList.Add(elementRowsDirectAssignedQuery);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestElementFactoryTableAsScopeQueriesWhereElementFactoryTableIsIn<TPropertyOwner>(
            IList<IElementFactoryTable> elementFactoryTables)
            where TPropertyOwner : IPropertyOwner
        {
            // Each row query is joined to its element factory table, filtered by the list and made
            // Distinct. ToList runs the LINQ projection once, so enumerating the returned list
            // does not rebuild the queries. The lambda parameter named documentQuery holds a row
            // query.
            return RequestElementFactoryTableRowAsScopeQueries<TPropertyOwner>()
                .Select(documentQuery =>
                    documentQuery.JoinElementFactoryTableByElementFactoryTableRowPropertyOwnerWhereElementFactoryTableIsIn<
                        ElementFactoryTableData, ElementFactoryTableRowData>(
                        elementFactoryTables))
                .Select(query => query.Distinct()).ToList();
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery> RequestViewpointFactoryTableRowAsScopeQueries<TPropertyOwner>()
            where TPropertyOwner : IPropertyOwner
        {
            // Same shape as the element factory rows, for viewpoint factory table rows.
            var resultList = new List<ISearchQuery>();

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(ViewpointFactoryTableRow)))
                resultList.Add(_objectManager.Select(typeof(ViewpointFactoryTableRowData)));

            if (typeof(TPropertyOwner).IsAssignableFrom(typeof(TablePropertyRow)))
            {
                var viewpointRowsContractedFromTableRowQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerByContract<ViewpointFactoryTableRowData>();
                var viewpointRowsDirectAssignedQuery =
                    _objectManager.SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<ViewpointFactoryTableRowData
                    >();

                resultList.Add(viewpointRowsContractedFromTableRowQuery);
                resultList.Add(viewpointRowsDirectAssignedQuery);
            }

            return resultList;
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery>
            RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<TPropertyOwner>(
                IList<IViewpoint2dFactoryTable> viewpointFactoryTables)
            where TPropertyOwner : IPropertyOwner
        {
            // Overload for 2d tables; the compiler picks it from the element type of the list
            // argument. It joins with Viewpoint2dFactoryTableData.
            return RequestViewpointFactoryTableRowAsScopeQueries<TPropertyOwner>()
                .Select(documentQuery =>
                    documentQuery
                        .JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwnerWhereViewpointFactoryTableIsIn<
                            Viewpoint2dFactoryTableData, ViewpointFactoryTableRowData>(
                            viewpointFactoryTables))
                .Select(query => query.Distinct()).ToList();
        }

        /// <inheritdoc />
        public IEnumerable<ISearchQuery>
            RequestViewpointFactoryTableAsScopeQueriesWhereViewpointFactoryTableIsIn<TPropertyOwner>(
                IList<IViewpoint3dFactoryTable> viewpointFactoryTables)
            where TPropertyOwner : IPropertyOwner
        {
            // Overload for 3d tables: same row queries, joined with Viewpoint3dFactoryTableData.
            return RequestViewpointFactoryTableRowAsScopeQueries<TPropertyOwner>()
                .Select(documentQuery =>
                    documentQuery
                        .JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwnerWhereViewpointFactoryTableIsIn<
                            Viewpoint3dFactoryTableData, ViewpointFactoryTableRowData>(
                            viewpointFactoryTables))
                .Select(query => query.Distinct()).ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestAllStandardReferencesScopeContracts()
        {
            // Collects contracts realized through six concept/owner pairs. Each query runs at once
            // through Execute, so six queries are executed in turn and their results appended in
            // order.
            var contractsIdList = new List<IContractData>();

            // Distinct before Execute removes repeats within one query only. A contract returned
            // by two of the six queries is removed later, by the final Distinct.
            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ElementData>()
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, DocumentData>()
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, ViewpointData>()
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, GroupData>()
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // The last pair differs: table property rows are paired with
            // TablePropertyDefinitionData instead of ConceptData.
            contracts = _objectManager.SelectContractsByRealizers<TablePropertyDefinitionData, TablePropertyRowData>()
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Deduplication uses the equality of the contract data type. Create then builds one
            // model object per remaining item, and Cast throws InvalidCastException if a created
            // object is not an IContract.
            return contractsIdList.Distinct()
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestStandardReferenceScopeContracts(IReference reference)
        {
            // Contracts whose realizers lead to the given reference. Each owner kind reaches the
            // reference by its own join path, and link instances are checked at both ends.
            var contractsIdList = new List<IContractData>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ElementData>()
                .JoinReferenceByElementWhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Documents reach the reference through their document groups' catalogs, and the
            // reference filter is applied after the catalog join.
            contracts = _objectManager.SelectContractsByRealizers<ConceptData, DocumentData>()
                .JoinCatalogByGroupPropertyOwner<DocumentData, DocumentGroupData, DocumentCatalogData>()
                .JoinReferenceByDocumentCatalog()
                .WhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Files reach the same document-catalog path after being joined to their documents.
            contracts = _objectManager.SelectContractsByRealizers<ConceptData, FileData>()
                .JoinDocumentByFile()
                .JoinCatalogByGroupPropertyOwner<DocumentData, DocumentGroupData, DocumentCatalogData>()
                .JoinReferenceByDocumentCatalog()
                .WhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Viewpoints go through their viewpoint catalog, and groups join references directly.
            contracts = _objectManager.SelectContractsByRealizers<ConceptData, ViewpointData>()
                .JoinViewpointCatalogByViewpoint()
                .JoinReferenceByViewpointCatalog()
                .WhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, GroupData>()
                .JoinReferenceByGroup()
                .WhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Link instances are checked once through the source-end element and once through the
            // destination-end element. A contract qualifies if either end's element leads to the
            // reference.
            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .JoinElementByLinkInstanceSrcLink()
                .JoinReferenceByElementWhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .JoinElementByLinkInstanceDstLink()
                .JoinReferenceByElementWhereReferenceIs(reference)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Same finish as the all-references method: dedupe the data, create model objects,
            // cast, then list.
            return contractsIdList.Distinct()
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestCatalogScopeContracts(ICatalog catalog)
        {
            // Contracts of elements whose groups lie in the catalog, of groups whose base catalog
            // is the catalog, and of link instances through either end's element.
            var contractsIdList = new List<IContractData>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ElementData>()
                .JoinCatalogByGroupPropertyOwner<ElementData, GroupData, CatalogData>()
                .WhereCatalogIs(catalog)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, GroupData>()
                .JoinBaseCatalogByBaseGroup<GroupData, CatalogData>()
                .WhereCatalogIs(catalog)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .JoinElementByLinkInstanceSrcLink()
                .JoinCatalogByGroupPropertyOwner<ElementData, GroupData, CatalogData>()
                .WhereCatalogIs(catalog)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .JoinElementByLinkInstanceDstLink()
                .JoinCatalogByGroupPropertyOwner<ElementData, GroupData, CatalogData>()
                .WhereCatalogIs(catalog)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            return contractsIdList.Distinct()
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestGroupScopeContracts(IGroup group)
        {
            // The data list gathers five executed queries. Unlike the other contract methods, it
            // is not deduplicated before conversion.
            var contractsIdList = new List<IContractData>();
            // Starts from the group's own realized contracts, so they lead the result even when no
            // query returns them.
            var result = new List<IContract>(group.RealizedContracts);

            // Two element paths: one through all parent groups of the element's base group, one
            // through base groups whose parent is the given group. Both are run and merged.
            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ElementData>()
                .JoinAllParentGroupsByBaseGroupWhereBaseGroupIs<GroupData, ElementData>(group)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, ElementData>()
                .JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs<GroupData, ElementData>(group)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Groups are linked catalog node to catalog node, then narrowed to the given group.
            contracts = _objectManager.SelectContractsByRealizers<ConceptData, GroupData>()
                .JoinCatalogNodeToCatalogNodeByBaseGroup<GroupData>()
                .WhereGroupIs(group)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Link instances are matched through the element at each end, like the element path.
            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .JoinElementByLinkInstanceSrcLink()
                .JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs<GroupData, ElementData>(group)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, LinkInstanceData>()
                .JoinElementByLinkInstanceDstLink()
                .JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs<GroupData, ElementData>(group)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // Duplicates, including ones already present from RealizedContracts, are removed only
            // by the final Distinct on the model objects. That step depends on IContract equality.
            result.AddRange(contractsIdList
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>());
            return result.Distinct().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestDocumentCatalogScopeContracts(IDocumentCatalog documentCatalog)
        {
            // Each of the two batches is converted to model objects right after it runs, and the
            // result is deduplicated once at the end.
            var result = new List<IContract>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, DocumentData>()
                .JoinCatalogByGroupPropertyOwner<DocumentData, DocumentGroupData, DocumentCatalogData>()
                .WhereDocumentCatalogIs(documentCatalog)
                .Distinct()
                .Execute<IContractData>();
            result.AddRange(contracts.Select(data => _modelObjectsFactory.Create(data)).Cast<IContract>());

            // Files are counted through their documents, so a file's contracts are included when
            // its document lies in the catalog.
            var contractsFromFiles = _objectManager.SelectContractsByRealizers<ConceptData, FileData>()
                .JoinDocumentByFile()
                .JoinCatalogByGroupPropertyOwner<DocumentData, DocumentGroupData, DocumentCatalogData>()
                .WhereDocumentCatalogIs(documentCatalog)
                .Distinct()
                .Execute<IContractData>();
            result.AddRange(contractsFromFiles.Select(data => _modelObjectsFactory.Create(data)).Cast<IContract>());

            return result.Distinct().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestDocumentGroupScopeContracts(IDocumentGroup documentGroup)
        {
            // Four queries: files through their documents, and documents themselves. Each of these
            // two is run with both the base-group-by-parent join and the all-parent-groups join.
            var contractsIdList = new List<IContractData>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, FileData>()
                .JoinDocumentByFile()
                .JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs<DocumentGroupData, DocumentData>(documentGroup)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, FileData>()
                .JoinDocumentByFile()
                .JoinAllParentGroupsByBaseGroupWhereBaseGroupIs<DocumentGroupData, DocumentData>(documentGroup)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, DocumentData>()
                .JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs<DocumentGroupData, DocumentData>(documentGroup)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, DocumentData>()
                .JoinAllParentGroupsByBaseGroupWhereBaseGroupIs<DocumentGroupData, DocumentData>(documentGroup)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            // As in the group method, duplicates across the four queries are removed only at the
            // model-object level.
            var result = new List<IContract>();
            result.AddRange(contractsIdList
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>());

            return result.Distinct().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestViewpointCatalogScopeContracts(IViewpointCatalog viewpointCatalog)
        {
            // Despite its name, this list holds IContract model objects, created right after the
            // single query runs.
            var contractsIdList = new List<IContract>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ViewpointData>()
                .JoinViewpointCatalogByViewpoint()
                .WhereViewpointCatalogIs(viewpointCatalog)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts.Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>());

            return contractsIdList.Distinct().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestViewpointGroupsScopeContracts(IViewpointGroup viewpointGroup)
        {
            // Two viewpoint paths, by base group whose parent is the given group and through all
            // parent groups. They are merged before conversion.
            var resultList = new List<IContract>();

            var contractsIdList = new List<IContractData>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ViewpointData>()
                .JoinBaseGroupByViewpointWhereParentGroupIs(viewpointGroup)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            contracts = _objectManager.SelectContractsByRealizers<ConceptData, ViewpointData>()
                .JoinAllParentGroupsByViewpointGroupWhereGroupIs(viewpointGroup)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            resultList.AddRange(contractsIdList
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>());

            return resultList.Distinct().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestElementFactoryTableScopeContracts(IElementFactoryTable elementFactoryTable)
        {
            // A single query over element factory table rows in the given table. The final
            // Distinct therefore removes only model objects that compare equal after creation.
            var contractsIdList = new List<IContractData>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ElementFactoryTableRowData>()
                .JoinElementFactoryTableByElementFactoryTableRowPropertyOwnerWhereElementFactoryTableIs<
                    ElementFactoryTableData, ElementFactoryTableRowData>(
                    elementFactoryTable)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            var result = new List<IContract>();
            result.AddRange(contractsIdList
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>());

            return result.Distinct().ToList();
        }

        /// <inheritdoc />
        public IList<IContract> RequestViewpointFactoryTableScopeContracts(IViewpointFactoryTable viewpointFactoryTable)
        {
            // The parameter type is IViewpointFactoryTable, and the join uses
            // ViewpointFactoryTableData, not the 2d or 3d data types used by the scope overloads.
            var contractsIdList = new List<IContractData>();

            var contracts = _objectManager.SelectContractsByRealizers<ConceptData, ViewpointFactoryTableRowData>()
                .JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwnerWhereViewpointFactoryTableIs<
                    ViewpointFactoryTableData, ViewpointFactoryTableRowData>(
                    viewpointFactoryTable)
                .Distinct()
                .Execute<IContractData>();
            contractsIdList.AddRange(contracts);

            var result = new List<IContract>();
            result.AddRange(contractsIdList
                .Select(data => _modelObjectsFactory.Create(data))
                .Cast<IContract>());

            return result.Distinct().ToList();
        }

        /// <summary>
        /// Set once in the constructor and used by every contract method to build model objects
        /// from executed data.
        /// </summary>
        private readonly IModelObjectsFactory _modelObjectsFactory;
        /// <summary>
        /// Set once in the constructor; every scope query and every contract query starts from it.
        /// </summary>
        private readonly ICoreObjectManager _objectManager;
    }
}
