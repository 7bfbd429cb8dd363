/*
 * Builds search queries over the model's data types as chains of Select, Join, On and Where calls.
 * Each extension takes a query, or the object manager for the Select* starters, and returns the
 * extended query, so steps compose fluently. Select* methods open a query on one data type, and
 * Join* methods add a type linked through a named property, often by reusing smaller joins such as
 * JoinBaseCatalogByBaseGroup or JoinElementByLink. Where* methods filter a type by Id, ObjectId or
 * Identifier. Multi-object filters share MakeIdentifiersListBy to build an IsIn value list.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;
using System.Runtime.CompilerServices;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model;

/// <summary>
/// Has no fields; all state travels in the query objects passed along each chain.
/// </summary>
public static class QueriesExtensions
{
    /// <summary>
    /// Opens a query on TContractData and joins TPropertyValueOwnerData, linked through the
    /// contract's ContractRealizer property.
    /// </summary>
    public static ISearchQuery SelectContractsByRealizers<TContractData, TPropertyValueOwnerData>(this ICoreObjectManager objectManager)
        where TContractData : IContractData
        where TPropertyValueOwnerData : IPropertyValueOwnerData
    {
        // Held once because the same type is both the selected type and the type whose
        // ContractRealizer property the On step names.
        var contractType = typeof(TContractData);

        return objectManager
            .Select(contractType)
            .Join(typeof(TPropertyValueOwnerData))
            .On(contractType, nameof(IContractData.ContractRealizer));
    }

    /// <summary>
    /// Two hops: the owner's OwnerNode links TBaseGroupData, then JoinBaseCatalogByBaseGroup adds
    /// the catalog through the group's Catalog. The first On names TGroupPropertyOwnerData, so the
    /// query must already contain it; JoinReferenceByElementWhereReferenceIs calls this with
    /// ElementData, GroupData and CatalogData.
    /// </summary>
    public static ISearchQuery JoinCatalogByGroupPropertyOwner<TGroupPropertyOwnerData, TBaseGroupData, TBaseCatalogData>(this ISearchQuery sourceQuery)
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
        where TBaseGroupData : IBaseGroupData
        where TBaseCatalogData : IBaseCatalogData
    {
        return sourceQuery
            .Join(typeof(TBaseGroupData))
            .On(typeof(TGroupPropertyOwnerData), nameof(GroupPropertyOwnerData.OwnerNode))
            .JoinBaseCatalogByBaseGroup<TBaseGroupData, TBaseCatalogData>();
    }

    /// <summary>
    /// Adds TBaseCatalogData through TBaseGroupData.Catalog, so TBaseGroupData must already be in
    /// the query; reused by the group-owner, viewpoint and reference chains.
    /// </summary>
    public static ISearchQuery JoinBaseCatalogByBaseGroup<TBaseGroupData, TBaseCatalogData>(this ISearchQuery sourceQuery)
        where TBaseGroupData : IBaseGroupData
        where TBaseCatalogData : IBaseCatalogData
    {
        return sourceQuery
            .Join(typeof(TBaseCatalogData))
            .On(typeof(TBaseGroupData), nameof(BaseGroupData.Catalog));
    }

    /// <summary>
    /// From a query holding ViewpointData, adds ViewpointGroupData through OwnerNode and then
    /// ViewpointCatalogData through that group's Catalog, giving viewpoint, group, catalog.
    /// </summary>
    public static ISearchQuery JoinViewpointCatalogByViewpoint(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .JoinViewpointGroupByViewpoint()
            .JoinBaseCatalogByBaseGroup<ViewpointGroupData, ViewpointCatalogData>();
    }

    /// <summary>
    /// Adds ReferenceData through CatalogData.StandardReference; pair it with WhereReferenceIs to
    /// keep a single reference.
    /// </summary>
    public static ISearchQuery JoinReferenceByCatalog(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .Join(typeof(ReferenceData))
            .On(typeof(CatalogData), nameof(CatalogData.StandardReference));
    }

    /// <summary>
    /// nameof yields only the member name, so nameof(CatalogData.StandardReference) is the string
    /// "StandardReference", applied here to DocumentCatalogData, the type passed to On.
    /// </summary>
    public static ISearchQuery JoinReferenceByDocumentCatalog(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .Join(typeof(ReferenceData))
            .On(typeof(DocumentCatalogData), nameof(CatalogData.StandardReference));
    }

    /// <summary>
    /// Same StandardReference link, taken from ViewpointCatalogData; the three JoinReferenceBy*
    /// methods differ only in the catalog type given to On.
    /// </summary>
    public static ISearchQuery JoinReferenceByViewpointCatalog(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .Join(typeof(ReferenceData))
            .On(typeof(ViewpointCatalogData), nameof(CatalogData.StandardReference));
    }

    /// <summary>
    /// Filters ReferenceData by Id equal to reference.Id, so a JoinReferenceBy* step must come
    /// first. A null reference throws NullReferenceException when Id is read, before Where is
    /// reached.
    /// </summary>
    public static ISearchQuery WhereReferenceIs(this ISearchQuery sourceQuery, IReference reference)
    {
        return sourceQuery.Where(typeof(ReferenceData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, reference.Id);
    }

    /// <summary>
    /// Filters CatalogData by Id; the query needs CatalogData, for example from
    /// JoinCatalogByGroupPropertyOwner with CatalogData as the catalog type.
    /// </summary>
    public static ISearchQuery WhereCatalogIs(this ISearchQuery sourceQuery, ICatalog catalog)
    {
        return sourceQuery.Where(typeof(CatalogData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, catalog.Id);
    }

    /// <summary>
    /// Keys GroupData on Id, while the *WhereParentGroupIs methods below key on ObjectId and the
    /// parent or child node methods on Identifier.
    /// </summary>
    public static ISearchQuery WhereGroupIs(this ISearchQuery sourceQuery, IGroup group)
    {
        return sourceQuery.Where(typeof(GroupData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, group.Id);
    }

    /// <summary>
    /// Filters the DocumentCatalogData already in the query by Id.
    /// </summary>
    public static ISearchQuery WhereDocumentCatalogIs(this ISearchQuery sourceQuery, IDocumentCatalog documentCatalog)
    {
        return sourceQuery.Where(typeof(DocumentCatalogData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, documentCatalog.Id);
    }

    /// <summary>
    /// Filters the DocumentGroupData already in the query by Id.
    /// </summary>
    public static ISearchQuery WhereDocumentGroupIs(this ISearchQuery sourceQuery, IDocumentGroup documentGroup)
    {
        return sourceQuery.Where(typeof(DocumentGroupData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, documentGroup.Id);
    }

    /// <summary>
    /// Filters ViewpointCatalogData by Id; JoinViewpointCatalogByViewpoint is one way to bring it
    /// in.
    /// </summary>
    public static ISearchQuery WhereViewpointCatalogIs(this ISearchQuery sourceQuery, IViewpointCatalog viewpointCatalog)
    {
        return sourceQuery.Where(typeof(ViewpointCatalogData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, viewpointCatalog.Id);
    }

    /// <summary>
    /// Filters ViewpointGroupData by Id; JoinViewpointGroupByViewpoint is one way to bring it in.
    /// </summary>
    public static ISearchQuery WhereViewpointGroupIs(this ISearchQuery sourceQuery, IViewpointGroup viewpointGroup)
    {
        return sourceQuery.Where(typeof(ViewpointGroupData), nameof(IAbleToHaveId.Id), ComparisonMethod.Equals, viewpointGroup.Id);
    }

    /// <summary>
    /// Follows LinkInstanceData.SrcLink to LinkData, then LinkData.LinkedItem to ElementData, so
    /// the query must already contain LinkInstanceData.
    /// </summary>
    public static ISearchQuery JoinElementByLinkInstanceSrcLink(this ISearchQuery sourceQuery)
    {
        return sourceQuery.Join(typeof(LinkData))
            .On(typeof(LinkInstanceData), nameof(LinkInstanceData.SrcLink))
            .JoinElementByLink();
    }

    /// <summary>
    /// Differs from the SrcLink version only in following the DstLink end of the link instance.
    /// </summary>
    public static ISearchQuery JoinElementByLinkInstanceDstLink(this ISearchQuery sourceQuery)
    {
        return sourceQuery.Join(typeof(LinkData))
            .On(typeof(LinkInstanceData), nameof(LinkInstanceData.DstLink))
            .JoinElementByLink();
    }

    /// <summary>
    /// Adds DocumentData through FileData.FilesOwner; FileData must already be in the query.
    /// </summary>
    public static ISearchQuery JoinDocumentByFile(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .Join(typeof(DocumentData))
            .On(typeof(FileData), nameof(FileData.FilesOwner));
    }

    /// <summary>
    /// Final hop shared by both link-instance joins: ElementData through LinkData.LinkedItem.
    /// </summary>
    public static ISearchQuery JoinElementByLink(this ISearchQuery sourceQuery)
    {
        return sourceQuery.Join(typeof(ElementData))
            .On(typeof(LinkData), nameof(LinkData.LinkedItem));
    }

    /// <summary>
    /// Chains element to group through OwnerNode, group to catalog through Catalog, and catalog to
    /// reference through StandardReference, then keeps rows whose ReferenceData Id equals
    /// reference.Id.
    /// </summary>
    public static ISearchQuery JoinReferenceByElementWhereReferenceIs(this ISearchQuery sourceQuery, IReference reference)
    {
        return sourceQuery
            .JoinCatalogByGroupPropertyOwner<ElementData, GroupData, CatalogData>()
            .JoinReferenceByCatalog()
            .WhereReferenceIs(reference);
    }

    /// <summary>
    /// Joins the owner's group, then CatalogNodeToCatalogNodeData rows whose AllChildNodes match
    /// that group's Identifier, and keeps rows whose AllParentNodes equals baseGroup.Identifier.
    /// The filter value uses the same Identifier key as the join.
    /// </summary>
    public static ISearchQuery JoinAllParentGroupsByBaseGroupWhereBaseGroupIs<TBaseGroupData, TGroupPropertyOwnerData>(this ISearchQuery sourceQuery, IBaseGroup baseGroup)
        where TBaseGroupData : IBaseGroupData
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
    {
        return sourceQuery
            .Join(typeof(TBaseGroupData))
            .On(typeof(TGroupPropertyOwnerData), nameof(GroupPropertyOwnerData.OwnerNode))
            .JoinCatalogNodeToCatalogNodeByBaseGroup<TBaseGroupData>()
            .Where(typeof(CatalogNodeToCatalogNodeData), nameof(CatalogNodeToCatalogNodeData.AllParentNodes), ComparisonMethod.Equals, baseGroup.Identifier);
    }

    /// <summary>
    /// Fixed to ViewpointData owners and ViewpointGroupData, with viewpointGroup.Identifier as the
    /// AllParentNodes value.
    /// </summary>
    public static ISearchQuery JoinAllParentGroupsByViewpointGroupWhereGroupIs(this ISearchQuery sourceQuery, IViewpointGroup viewpointGroup)
        => sourceQuery
            .Join(typeof(ViewpointGroupData))
            .On(typeof(ViewpointData), nameof(ViewpointData.OwnerNode))
            .JoinCatalogNodeToCatalogNodeByBaseGroup<ViewpointGroupData>()
            .Where(typeof(CatalogNodeToCatalogNodeData), nameof(CatalogNodeToCatalogNodeData.AllParentNodes), ComparisonMethod.Equals, viewpointGroup.Identifier);

    /// <summary>
    /// Joins only the owner's direct OwnerNode group and compares its ObjectId with
    /// baseGroup.ObjectId; no node-to-node relation is joined, unlike the AllParentGroups variants.
    /// </summary>
    public static ISearchQuery JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs<TBaseGroupData, TGroupPropertyOwnerData>(this ISearchQuery sourceQuery, IBaseGroup baseGroup)
        where TBaseGroupData : IBaseGroupData
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
    {
        return sourceQuery
            .Join(typeof(TBaseGroupData))
            .On(typeof(TGroupPropertyOwnerData), nameof(GroupPropertyOwnerData.OwnerNode))
            .Where(typeof(TBaseGroupData), nameof(IBaseGroupData.ObjectId), ComparisonMethod.Equals, baseGroup.ObjectId);
    }

    /// <summary>
    /// Viewpoint form of JoinBaseGroupByGroupPropertyOwnerWhereParentGroupIs, fixed to
    /// ViewpointData and ViewpointGroupData.
    /// </summary>
    public static ISearchQuery JoinBaseGroupByViewpointWhereParentGroupIs(this ISearchQuery sourceQuery, IViewpointGroup viewpointGroup)
        => sourceQuery.Join(typeof(ViewpointGroupData))
            .On(typeof(ViewpointData), nameof(ViewpointData.OwnerNode))
            .Where(typeof(ViewpointGroupData), nameof(IBaseGroupData.ObjectId), ComparisonMethod.Equals, viewpointGroup.ObjectId);

    /// <summary>
    /// Uses the three-argument On: AllChildNodes of the joined CatalogNodeToCatalogNodeData is
    /// paired with TBaseGroupData.Identifier. Callers add the AllParentNodes filter afterwards.
    /// </summary>
    public static ISearchQuery JoinCatalogNodeToCatalogNodeByBaseGroup<TBaseGroupData>(this ISearchQuery sourceQuery)
        where TBaseGroupData : IBaseGroupData
    {
        return sourceQuery
            .Join(typeof(CatalogNodeToCatalogNodeData))
            .On(nameof(CatalogNodeToCatalogNodeData.AllChildNodes), typeof(TBaseGroupData), nameof(IBaseGroupData.Identifier));
    }

    /// <summary>
    /// Group to catalog to reference for plain GroupData and CatalogData; GroupData must already be
    /// in the query.
    /// </summary>
    public static ISearchQuery JoinReferenceByGroup(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .JoinBaseCatalogByBaseGroup<GroupData, CatalogData>()
            .JoinReferenceByCatalog();
    }

    /// <summary>
    /// Selects TRealizerData and joins ContractRealizationData, pairing its ContractRealizer with
    /// the realizer's Identifier. It then keeps rows whose RealizedContract is in the contracts'
    /// Identifier list. nameof(IContractData.ContractRealizer) is just the string
    /// "ContractRealizer", applied here to ContractRealizationData.
    /// </summary>
    public static ISearchQuery SelectContractRealizers<TRealizerData>(this ICoreObjectManager objectManager, IEnumerable<IContract> contracts)
        where TRealizerData : IPropertyValueOwnerData
    {
        return objectManager
            .Select(typeof(TRealizerData))
            .Join(typeof(ContractRealizationData))
            .On(nameof(IContractData.ContractRealizer), typeof(TRealizerData), nameof(IModelObject.Identifier))
            .Where(typeof(ContractRealizationData), nameof(IContractRealizationData.RealizedContract), ComparisonMethod.IsIn, MakeIdentifiersListBy(contracts));
    }

    /// <summary>
    /// Starts from table rows and their value, then reaches ContractPropValueData through
    /// ContractPropValues and the owner through PropValueOwner.
    /// </summary>
    public static ISearchQuery SelectTablePropertyRowJoinPropertyOwnerByContract<TPropertyValueOwnerData>(this ICoreObjectManager objectManager)
        where TPropertyValueOwnerData : IPropertyValueOwnerData
    {
        return objectManager
            .SelectTablePropertyRowJoinPropertyValue<TPropertyValueOwnerData>()
                .Join(typeof(ContractPropValueData))
                .On(typeof(TablePropertyValueData), nameof(TablePropertyValueData.ContractPropValues))
                .Join(typeof(TPropertyValueOwnerData))
                .On(typeof(ContractPropValueData), nameof(ContractPropValueData.PropValueOwner));
    }

    /// <summary>
    /// Same start as the contract route, but reaches TPropertyValueOwnerData through
    /// DirectPropValues and DirectPropValueData.DirectOwner.
    /// </summary>
    public static ISearchQuery SelectTablePropertyRowJoinPropertyOwnerAssignedDirectly<TPropertyValueOwnerData>(this ICoreObjectManager objectManager)
        where TPropertyValueOwnerData : IPropertyValueOwnerData
    {
        return objectManager
            .SelectTablePropertyRowJoinPropertyValue<TPropertyValueOwnerData>()
                .Join(typeof(DirectPropValueData))
                .On(typeof(TablePropertyValueData), nameof(TablePropertyValueData.DirectPropValues))
                .Join(typeof(TPropertyValueOwnerData))
                .On(typeof(DirectPropValueData), nameof(DirectPropValueData.DirectOwner));
    }

    /// <summary>
    /// Shared start of both table-row queries: TablePropertyRowData joined to
    /// TablePropertyValueData through TablePropertyValue. TPropertyValueOwnerData is not used in
    /// the body, so every type argument gives the same query.
    /// </summary>
    public static ISearchQuery SelectTablePropertyRowJoinPropertyValue<TPropertyValueOwnerData>(this ICoreObjectManager objectManager)
        where TPropertyValueOwnerData : IPropertyValueOwnerData
    {
        return objectManager
            .Select(typeof(TablePropertyRowData))
            .Join(typeof(TablePropertyValueData))
            .On(typeof(TablePropertyRowData), nameof(TablePropertyRowData.TablePropertyValue));
    }

    /// <summary>
    /// Same node-relation join as JoinCatalogNodeToCatalogNodeByBaseGroup, with AllParentNodes
    /// filtered by IsIn; three groups give a three-element Identifier list.
    /// </summary>
    public static ISearchQuery JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn<TBaseGroupData>(this ISearchQuery sourceQuery, IEnumerable<IBaseGroup> baseGroups)
        where TBaseGroupData : IBaseGroupData
    {
        return sourceQuery
            .Join(typeof(CatalogNodeToCatalogNodeData))
            .On(nameof(CatalogNodeToCatalogNodeData.AllChildNodes), typeof(TBaseGroupData), nameof(IBaseGroupData.Identifier))
            .Where(typeof(CatalogNodeToCatalogNodeData), nameof(CatalogNodeToCatalogNodeData.AllParentNodes), ComparisonMethod.IsIn, MakeIdentifiersListBy(baseGroups));
    }

    /// <summary>
    /// Direct OwnerNode join to TMultiGroupData, then an IsIn filter on its ObjectId with the list
    /// MakeIdentifiersListBy builds from baseGroups.
    /// </summary>
    public static ISearchQuery JoinMultiGroupByGroupPropertyOwnerWhereBaseGroupIsIn<TMultiGroupData, TGroupPropertyOwnerData>(this ISearchQuery sourceQuery, IEnumerable<IBaseGroup> baseGroups)
        where TMultiGroupData : IMultiGroupData
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
    {
        return sourceQuery
            .JoinMultiGroupByGroupPropertyOwner<TMultiGroupData, TGroupPropertyOwnerData>()
            .Where(typeof(TMultiGroupData), nameof(IBaseGroupData.ObjectId), ComparisonMethod.IsIn, MakeIdentifiersListBy(baseGroups));
    }

    /// <summary>
    /// Adds TMultiGroupData through TGroupPropertyOwnerData.OwnerNode; the owner type must already
    /// be in the query.
    /// </summary>
    public static ISearchQuery JoinMultiGroupByGroupPropertyOwner<TMultiGroupData, TGroupPropertyOwnerData>(this ISearchQuery sourceQuery)
        where TMultiGroupData : IMultiGroupData
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
    {
        return sourceQuery
            .Join(typeof(TMultiGroupData))
            .On(typeof(TGroupPropertyOwnerData), nameof(GroupPropertyOwnerData.OwnerNode));
    }

    /// <summary>
    /// Links through MultiCatalogedItemData rather than OwnerNode: the item's MultiCatalogedElement
    /// is paired with the owner's Identifier, then the group is joined through the item's
    /// MultiCatalogNode. The type parameters are owner first, group second, the reverse of
    /// JoinMultiGroupByGroupPropertyOwner.
    /// </summary>
    public static ISearchQuery JoinMultiGroupByGroupPropertyOwnerThroughMultiCatalogization<TGroupPropertyOwnerData, TMultiGroupData>(this ISearchQuery sourceQuery)
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
        where TMultiGroupData : IMultiGroupData
    {
        return sourceQuery
            .Join(typeof(MultiCatalogedItemData))
            .On(nameof(MultiCatalogedItemData.MultiCatalogedElement), typeof(TGroupPropertyOwnerData), nameof(GroupPropertyOwnerData.Identifier))
            .Join(typeof(TMultiGroupData))
            .On(typeof(MultiCatalogedItemData), nameof(MultiCatalogedItemData.MultiCatalogNode));
    }

    /// <summary>
    /// Filters MultiCatalogedItemData.MultiCatalogNode by IsIn over the groups' Identifier values,
    /// so no TMultiGroupData join is added.
    /// </summary>
    public static ISearchQuery JoinMultiGroupByGroupPropertyOwnerThroughMultiCatalogizationWhereBaseGroupIsIn<TGroupPropertyOwnerData>(this ISearchQuery sourceQuery, IEnumerable<IBaseGroup> baseGroups)
        where TGroupPropertyOwnerData : IGroupPropertyOwnerData
    {
        return sourceQuery
            .Join(typeof(MultiCatalogedItemData))
            .On(nameof(MultiCatalogedItemData.MultiCatalogedElement), typeof(TGroupPropertyOwnerData), nameof(GroupPropertyOwnerData.Identifier))
            .Where(typeof(MultiCatalogedItemData), nameof(MultiCatalogedItemData.MultiCatalogNode), ComparisonMethod.IsIn, MakeIdentifiersListBy(baseGroups));
    }

    /// <summary>
    /// Selects TBaseGroupData and applies the node-relation join and IsIn filter of
    /// JoinAllChildGroupsByBaseGroupWhereBaseGroupIsIn.
    /// </summary>
    public static ISearchQuery SelectChildBaseGroupsWhereBaseGroupIsIn<TBaseGroupData>(this ICoreObjectManager objectManager, IEnumerable<IBaseGroup> baseGroups)
        where TBaseGroupData : IBaseGroupData
    {
        return objectManager
            .Select(typeof(TBaseGroupData))
            .Join(typeof(CatalogNodeToCatalogNodeData))
            .On(nameof(CatalogNodeToCatalogNodeData.AllChildNodes), typeof(TBaseGroupData), nameof(IBaseGroupData.Identifier))
            .Where(typeof(CatalogNodeToCatalogNodeData), nameof(CatalogNodeToCatalogNodeData.AllParentNodes), ComparisonMethod.IsIn, MakeIdentifiersListBy(baseGroups));
    }

    /// <summary>
    /// Adds ViewpointGroupData through ViewpointData.OwnerNode; JoinViewpointCatalogByViewpoint
    /// builds on it.
    /// </summary>
    public static ISearchQuery JoinViewpointGroupByViewpoint(this ISearchQuery sourceQuery)
    {
        return sourceQuery
            .Join(typeof(ViewpointGroupData))
            .On(typeof(ViewpointData), nameof(ViewpointData.OwnerNode));
    }

    /// <summary>
    /// Copies each Identifier, boxed, into a List&lt;object&gt; for IsIn filters; ToList enumerates
    /// once at call time, so later changes to the source do not reach the query. Empty input gives
    /// an empty list; a null sequence makes Select throw ArgumentNullException, and a null element
    /// throws NullReferenceException. IEnumerable&lt;T&gt; covariance lets callers pass sequences
    /// of IContract, IBaseGroup or factory tables.
    /// </summary>
    public static List<object> MakeIdentifiersListBy(IEnumerable<IModelObject> objects)
        => objects.Select(o => (object)o.Identifier).ToList();

    /// <summary>
    /// Joins the table through the row's ElementFactoryTable property, then applies IsIn on the
    /// table's ObjectId with the tables' Identifier list.
    /// </summary>
    public static ISearchQuery JoinElementFactoryTableByElementFactoryTableRowPropertyOwnerWhereElementFactoryTableIsIn<TElementFactoryTableData, TElementFactoryTableRowPropertyOwnerData>(this ISearchQuery sourceQuery, IEnumerable<IElementFactoryTable> elementFactoryTables)
        where TElementFactoryTableData : IElementFactoryTableData
        where TElementFactoryTableRowPropertyOwnerData : IElementFactoryTableRowData
    {
        return sourceQuery
            .JoinElementFactoryTableByElementFactoryTableRowPropertyOwner<TElementFactoryTableData, TElementFactoryTableRowPropertyOwnerData>()
            .Where(typeof(TElementFactoryTableData), nameof(IElementFactoryTableData.ObjectId), ComparisonMethod.IsIn, MakeIdentifiersListBy(elementFactoryTables));
    }

    /// <summary>
    /// Adds TElementFactoryTableData through the row type's ElementFactoryTable property; the row
    /// type must already be in the query.
    /// </summary>
    public static ISearchQuery JoinElementFactoryTableByElementFactoryTableRowPropertyOwner<TElementFactoryTableData, TElementFactoryTableRowPropertyOwnerData>(this ISearchQuery sourceQuery)
        where TElementFactoryTableData : IElementFactoryTableData
        where TElementFactoryTableRowPropertyOwnerData : IElementFactoryTableRowData
    {
        return sourceQuery
            .Join(typeof(TElementFactoryTableData))
            .On(typeof(TElementFactoryTableRowPropertyOwnerData), nameof(IElementFactoryTableRowData.ElementFactoryTable));
    }

    /// <summary>
    /// Single-table form with the join written inline and an Equals filter on ObjectId;
    /// nameof(IBaseGroupData.ObjectId) is just "ObjectId", applied to TElementFactoryTableData.
    /// </summary>
    public static ISearchQuery JoinElementFactoryTableByElementFactoryTableRowPropertyOwnerWhereElementFactoryTableIs<TElementFactoryTableData, TElementFactoryTableRowPropertyOwnerData>(this ISearchQuery sourceQuery, IElementFactoryTable elementFactoryTable)
        where TElementFactoryTableData : IElementFactoryTableData
        where TElementFactoryTableRowPropertyOwnerData : IElementFactoryTableRowData
    {
        return sourceQuery
            .Join(typeof(TElementFactoryTableData))
            .On(typeof(TElementFactoryTableRowPropertyOwnerData), nameof(IElementFactoryTableRowData.ElementFactoryTable))
            .Where(typeof(TElementFactoryTableData), nameof(IBaseGroupData.ObjectId), ComparisonMethod.Equals, elementFactoryTable.ObjectId);
    }

    /// <summary>
    /// Viewpoint counterpart of the element-factory IsIn method: joins through
    /// ViewpointFactoryTable and filters ObjectId against the tables' Identifier list.
    /// </summary>
    public static ISearchQuery JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwnerWhereViewpointFactoryTableIsIn<TViewpointFactoryTableData, TViewpointFactoryTableRowPropertyOwnerData>(this ISearchQuery sourceQuery, IEnumerable<IViewpointFactoryTable> viewpointFactoryTables)
        where TViewpointFactoryTableData : IViewpointFactoryTableData
        where TViewpointFactoryTableRowPropertyOwnerData : IViewpointFactoryTableRowData
    {
        return sourceQuery
            .JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwner<TViewpointFactoryTableData, TViewpointFactoryTableRowPropertyOwnerData>()
            .Where(typeof(TViewpointFactoryTableData), nameof(IViewpointFactoryTableData.ObjectId), ComparisonMethod.IsIn, MakeIdentifiersListBy(viewpointFactoryTables));
    }

    /// <summary>
    /// Adds TViewpointFactoryTableData through the row type's ViewpointFactoryTable property; the
    /// row type must already be in the query.
    /// </summary>
    public static ISearchQuery JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwner<TViewpointFactoryTableData, TViewpointFactoryTableRowPropertyOwnerData>(this ISearchQuery sourceQuery)
        where TViewpointFactoryTableData : IViewpointFactoryTableData
        where TViewpointFactoryTableRowPropertyOwnerData : IViewpointFactoryTableRowData
    {
        return sourceQuery
            .Join(typeof(TViewpointFactoryTableData))
            .On(typeof(TViewpointFactoryTableRowPropertyOwnerData), nameof(IViewpointFactoryTableRowData.ViewpointFactoryTable));
    }

    /// <summary>
    /// Single-table form with the join written inline and ObjectId compared with Equals against
    /// viewpointFactoryTable.ObjectId.
    /// </summary>
    public static ISearchQuery JoinViewpointFactoryTableByViewpointFactoryTableRowPropertyOwnerWhereViewpointFactoryTableIs<TViewpointFactoryTableData, TViewpointFactoryTableRowPropertyOwnerData>(this ISearchQuery sourceQuery, IViewpointFactoryTable viewpointFactoryTable)
        where TViewpointFactoryTableData : IViewpointFactoryTableData
        where TViewpointFactoryTableRowPropertyOwnerData : IViewpointFactoryTableRowData
    {
        return sourceQuery
            .Join(typeof(TViewpointFactoryTableData))
            .On(typeof(TViewpointFactoryTableRowPropertyOwnerData), nameof(IViewpointFactoryTableRowData.ViewpointFactoryTable))
            .Where(typeof(TViewpointFactoryTableData), nameof(IBaseGroupData.ObjectId), ComparisonMethod.Equals, viewpointFactoryTable.ObjectId);
    }
}
