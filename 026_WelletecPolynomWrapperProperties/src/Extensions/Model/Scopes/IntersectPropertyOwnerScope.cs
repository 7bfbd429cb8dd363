/*
 * Builds and evaluates the intersection of two property owner scopes. CreateIntersectScope first
 * simplifies the pair: it unwraps both through GetInnerScope, lets an all-standard-references
 * scope act as identity, hands full-text scopes their own Intersect, and resolves group and union
 * pairs by comparing group ancestry in CreateIntersectMultiScope. Only when none of these apply
 * does it build an IntersectPropertyOwnerScope instance. An instance estimates its count and
 * caches it in ScopeTemporaryCacheInformation. It streams items by enumerating one scope and
 * probing the other with Contains in small batches, and intersects owner identifier lists through
 * a cache keyed by the scope pair. The private concept helpers turn a catalog or group plus a
 * concept into a union or fixed scope of matching owners.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Engine;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.FullText;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    public class IntersectPropertyOwnerScope : DynamicPropertyOwnerScope, IIntersectPropertyOwnerScope
    {
        #region Constructors

        /// <summary>
        /// Maximum number of items from the driving scope sent to the other scope's Contains in one
        /// call by Intersect&lt;T&gt;.
        /// </summary>
        private const Int32 BufferSize = 10;

        /// <summary>
        /// Protected, so callers go through CreateIntersectScope, which may return a simpler scope;
        /// both operands pass through GetInnerScope before reaching the base constructor.
        /// </summary>
        protected IntersectPropertyOwnerScope(IPropertiesModelRegistry registry, IPropertyOwnerScope baseScope, IPropertyOwnerScope inputScope)
            : base(registry, GetInnerScope(baseScope), GetInnerScope(inputScope), "IntersectPropertyOwnerScope") { }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Returns an estimate, not an exact count. It is computed once per scope identity and
        /// owner type and then served from scopeTemporaryCacheInformation.
        /// </summary>
        public override Int32 GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            // The cache key combines this scope's TypeId and ObjectId, so repeated counts within
            // the same temporary cache reuse the first result.
            CoreObjectIdentifier scopeMultiIdentifier = CoreObjectIdentifier.Create(this.TypeId, this.ObjectId);
            Int32 count;
            if (scopeTemporaryCacheInformation.TryGetScopeCount<TPropertyOwner>(scopeMultiIdentifier, out count))
            {
                return count;
            }

            Int32 baseScopeCount = this.BaseScope.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation), inputScopeCount = this.InputScope.GetCount<TPropertyOwner>(scopeTemporaryCacheInformation);

            // Ordering the two counts keeps the rate used by GetExpectedScopesIntersectionCount at
            // or below one half, e.g. counts 400 and 100 give min 100 and max 400.
            Int32 minCount = Math.Min(baseScopeCount, inputScopeCount), maxCount = Math.Max(baseScopeCount, inputScopeCount);
            count = GetExpectedScopesIntersectionCount(minCount, maxCount, 2);

            scopeTemporaryCacheInformation.SetScopeCount<TPropertyOwner>(scopeMultiIdentifier, count);
            return count;
        }

        /// <summary>
        /// Starts from the smaller count and removes a fraction of it once per additional scope.
        /// With scopesCount 2 the loop runs once: min 100 and max 400 give rate 0.125, floor(12.5)
        /// is 12, result 88; equal counts of 100 give rate 0.5 and result 50.
        /// </summary>
        public static Int32 GetExpectedScopesIntersectionCount(Int32 minCount, Int32 maxCount, Int32 scopesCount)
        {
            Double expectedLinesRate = (Double)minCount / 2 / maxCount;

            Int32 expectedCountOfIntersections = minCount;
            for (Int32 i = 0; i < scopesCount - 1; i++)
            {
                expectedCountOfIntersections -= (Int32)Math.Floor(expectedLinesRate * expectedCountOfIntersections);
            }

            // Clamps the estimate below at zero so a negative input count cannot produce a
            // negative result.
            if (expectedCountOfIntersections < 0)
            {
                expectedCountOfIntersections = 0;
            }

            return expectedCountOfIntersections;
        }

        /// <summary>
        /// Picks which scope drives the enumeration in Intersect&lt;T&gt;; the output follows the
        /// driving scope's order. An ordered scope drives first, then a fixed scope, otherwise the
        /// one with the smaller estimated count.
        /// </summary>
        public override IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            IEnumerable<IList<IPropertyOwnerScopeItem>> intersectScopeItems;
            if (this.BaseScope.IsOrdered)
            {
                intersectScopeItems = Intersect<T>(this.BaseScope, this.InputScope, scopeTemporaryCacheInformation);
            }
            else if (this.InputScope.IsOrdered)
            {
                intersectScopeItems = Intersect<T>(this.InputScope, this.BaseScope, scopeTemporaryCacheInformation);
            }
            else if (GetInnerScope(this.BaseScope) is FixedPropertyOwnerScope)
            {
                intersectScopeItems = Intersect<T>(this.BaseScope, this.InputScope, scopeTemporaryCacheInformation);
            }
            else if (GetInnerScope(this.InputScope) is FixedPropertyOwnerScope)
            {
                intersectScopeItems = Intersect<T>(this.InputScope, this.BaseScope, scopeTemporaryCacheInformation);
            }
            else
            {
                // When neither scope is ordered or fixed, the smaller scope drives so fewer items
                // are enumerated and probed; on equal counts the input scope drives.
                Int32 baseCount = this.BaseScope.GetCount<T>(scopeTemporaryCacheInformation);
                Int32 inputCount = this.InputScope.GetCount<T>(scopeTemporaryCacheInformation);
                // For table rows, zero counts on both sides give no basis for choosing, so the
                // group owner counts are compared instead.
                if (baseCount == 0 && inputCount == 0 && typeof(T) == typeof(ITablePropertyRow))
                {
                    baseCount = this.BaseScope.GetCount<IGroupPropertyOwner>(scopeTemporaryCacheInformation);
                    inputCount = this.InputScope.GetCount<IGroupPropertyOwner>(scopeTemporaryCacheInformation);
                }

                intersectScopeItems = baseCount < inputCount ? Intersect<T>(this.BaseScope, this.InputScope, scopeTemporaryCacheInformation) : Intersect<T>(this.InputScope, this.BaseScope, scopeTemporaryCacheInformation);
            }

            // Re-yielding makes this method an iterator, so the choice of driving scope and any
            // count calls happen only when enumeration begins.
            foreach (IList<IPropertyOwnerScopeItem> scopeItems in intersectScopeItems)
            {
                yield return scopeItems;
            }
        }

        /// <summary>
        /// Result is cached per base/input pair and owner type in scopeTemporaryCacheInformation; a
        /// cache hit skips both child lookups.
        /// </summary>
        public override IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(Welletec.Polynom.Common.Cache.ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            IList<CoreObjectIdentifier> ownerIdentifiers;
            if (scopeTemporaryCacheInformation.TryGetIntersectPropertyOwnerScopeGetOwnerIdentifiersCache<T>(this.BaseScope, this.InputScope, out ownerIdentifiers))
            {
                return ownerIdentifiers;
            }

            List<CoreObjectIdentifier> identifiers = new List<CoreObjectIdentifier>();

            IList<CoreObjectIdentifier> baseIdentifiers = this.BaseScope.GetOwnerIdentifiers<T>(cache, scopeTemporaryCacheInformation);
            IList<CoreObjectIdentifier> inputIdentifiers = this.InputScope.GetOwnerIdentifiers<T>(cache, scopeTemporaryCacheInformation);
            // Swaps so that baseIdentifiers holds the shorter list. Enumerable.Intersect builds
            // its set from that argument and streams the longer list, yielding distinct
            // identifiers in the longer list's order.
            if (baseIdentifiers.Count > inputIdentifiers.Count)
            {
                IList<CoreObjectIdentifier> temp = inputIdentifiers;
                inputIdentifiers = baseIdentifiers;
                baseIdentifiers = temp;
            }

            IEnumerable<CoreObjectIdentifier> intersection = inputIdentifiers.Intersect(baseIdentifiers);
            identifiers.AddRange(intersection);

            scopeTemporaryCacheInformation.SetIntersectPropertyOwnerScopeGetOwnerIdentifiersCache<T>(this.BaseScope, this.InputScope, identifiers);

            return identifiers;
        }

        /// <summary>
        /// Enumerates lhsScope and keeps only the items rhsScope reports as contained. The order
        /// comes from lhsScope, and each item is emitted once even if lhsScope yields it again in a
        /// later batch.
        /// </summary>
        public static IEnumerable<IList<IPropertyOwnerScopeItem>> Intersect<T>(IPropertyOwnerScope lhsScope, IPropertyOwnerScope rhsScope, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            HashSet<IPropertyOwnerScopeItem> outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
            foreach (IList<IPropertyOwnerScopeItem> scopeItems in lhsScope.GetScopeItems<T>(scopeTemporaryCacheInformation))
            {
                // A null batch from the driving scope ends the whole intersection, not just the
                // current batch.
                if (scopeItems == null)
                {
                    break;
                }

                // Each incoming batch is probed in chunks governed by BufferSize rather than all
                // at once.
                foreach (IList<IPropertyOwnerScopeItem> items in scopeItems.SplitSequence(BufferSize))
                {
                    IEnumerable<IPropertyOwnerScopeItem> intersectItems = rhsScope.Contains(items, scopeTemporaryCacheInformation);
                    List<IPropertyOwnerScopeItem> interScopeItems = new List<IPropertyOwnerScopeItem>(items.Count);
                    foreach (IPropertyOwnerScopeItem scopeItem in intersectItems)
                    {
                        // outScopeItems spans every batch, so an item already emitted earlier is
                        // dropped here. Its size grows with the full result.
                        if (outScopeItems.Add(scopeItem))
                        {
                            interScopeItems.Add(scopeItem);
                        }
                    }

                    // Chunks with no surviving items are skipped, so consumers never receive an
                    // empty list.
                    if (interScopeItems.Count > 0)
                    {
                        yield return interScopeItems;
                    }
                }
            }
        }

        /// <summary>
        /// An item is contained only if both operand scopes report it; Enumerable.Intersect also
        /// removes duplicates and keeps the base scope's order.
        /// </summary>
        public override IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            IEnumerable<IPropertyOwnerScopeItem> baseScopeItems = this.BaseScope.Contains(scopeItems, scopeTemporaryCacheInformation);
            IEnumerable<IPropertyOwnerScopeItem> inputScopeItems = this.InputScope.Contains(scopeItems, scopeTemporaryCacheInformation);
            return baseScopeItems.Intersect(inputScopeItems);
        }

        /// <summary>
        /// Handles this node at the given level, then both operands two levels deeper, so nested
        /// intersections appear as an indented tree.
        /// </summary>
        public override void Traverse(Int32 level)
        {
            this._propertyValueOwnersScopeBehavior.Traverse(level);
            this.BaseScope.Traverse(level + 2);
            this.InputScope.Traverse(level + 2);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Entry point for building an intersection. The checks run in a fixed order, and the first
        /// match decides the shape of the result.
        /// </summary>
        public static IPropertyOwnerScope CreateIntersectScope(IPropertiesModelRegistry registry, IPropertyOwnerScope baseScope, IPropertyOwnerScope inputScope)
        {
            baseScope = GetInnerScope(baseScope);
            inputScope = GetInnerScope(inputScope);
            // An all-standard-references scope is treated as the identity, so the other operand is
            // returned unchanged. If both sides are of that kind, the base check wins and the
            // input scope is returned.
            if (baseScope is IAllStandardReferences)
            {
                return inputScope;
            }

            if (inputScope is IAllStandardReferences)
            {
                return baseScope;
            }

            // A full-text search scope performs the intersection itself, with the full-text side
            // as receiver.
            if (baseScope is IFullTextSearchScope)
            {
                return baseScope.Intersect(inputScope);
            }

            if (inputScope is IFullTextSearchScope)
            {
                return inputScope.Intersect(baseScope);
            }

            IUnionPropertyOwnerScope lhsUnionScope = baseScope as IUnionPropertyOwnerScope;
            IUnionPropertyOwnerScope rhsUnionScope = inputScope as IUnionPropertyOwnerScope;
            if (lhsUnionScope != null && rhsUnionScope != null)
            {
                return CreateIntersectMultiScope(registry, lhsUnionScope, rhsUnionScope);
            }

            // A lone group is wrapped in a one-element union so CreateIntersectMultiScope can
            // compare group sets on both sides.
            if (lhsUnionScope != null && inputScope is IGroup)
            {
                return CreateIntersectMultiScope(registry, lhsUnionScope, new UnionPropertyOwnerScope(registry, new [] { inputScope }));
            }

            if (rhsUnionScope != null && baseScope is IGroup)
            {
                return CreateIntersectMultiScope(registry, new UnionPropertyOwnerScope(registry, new[] { baseScope }), rhsUnionScope);
            }

            if (baseScope is IGroup && inputScope is IGroup)
            {
                return CreateIntersectMultiScope(registry, new UnionPropertyOwnerScope(registry, new[] { baseScope }), new UnionPropertyOwnerScope(registry, new[] { inputScope }));
            }

            // No structural shortcut applies, so a generic scope is built that intersects item by
            // item.
            return new IntersectPropertyOwnerScope(registry, baseScope, inputScope);
        }

        #endregion

        /// <summary>
        /// Depth-first walk over visible child nodes. A child that the registry reports as holding
        /// items with any of the concept ids is collected and not descended into; every other
        /// visible child is searched recursively.
        /// </summary>
        private static void RecursiveGetValidMultiNodes(IPropertiesModelRegistry registry, IMultiGroup multiGroup, List<IMultiGroup> validNodes, IList<object> conceptIds)
        {
            HashSet<IMultiGroup> validMultiGroups = new HashSet<IMultiGroup>();
            // IGroup is tested before IDocumentGroup. For any other node kind validMultiGroups
            // stays empty, so all visible children are recursed into.
            switch (multiGroup)
            {
                case IGroup referenceGroup:
                    validMultiGroups = registry.ScopesPackageRegistry.RequestChildReferenceCatalogNodesWithClassificationItemsWithAnyOfConceptsFor(referenceGroup, conceptIds);
                    break;
                case IDocumentGroup documentGroup:
                    validMultiGroups = registry.ScopesPackageRegistry.RequestChildDocumentCatalogNodesWithDocumentsWithAnyOfConceptsFor(documentGroup, conceptIds);
                    break;
            }
            foreach (IMultiGroup group in multiGroup.ChildNodes.OfType<IMultiGroup>().Where(t => registry.MainObjectsFilter.ShouldBeShown(t)))
            {
                if (validMultiGroups.Contains(group))
                {
                    validNodes.Add(group);
                    continue;
                }

                RecursiveGetValidMultiNodes(registry, group, validNodes, conceptIds);
            }
        }

        /// <summary>
        /// Builds the intersection of a catalog with a concept. Own concepts and non-catalog scopes
        /// fall back to the generic intersection scope.
        /// </summary>
        private static IPropertyOwnerScope CreateIntersectCatalogConceptScope(IPropertiesModelRegistry registry, IPropertyOwnerScope catalogScope, IConcept concept)
        {
            if (concept.IsOwnConcept())
            {
                return new IntersectPropertyOwnerScope(registry, catalogScope, concept);
            }
            
            // A catalog is split into its filtered groups, and a document catalog into its root
            // nodes. Each part is intersected with the concept and the parts are joined in a
            // union.
            if (catalogScope is IMultiCatalog multiCatalog)
            {
                switch (multiCatalog)
                {
                    case ICatalog catalog:
                        return new UnionPropertyOwnerScope(
                            registry, catalog.FilteredGroups.OfType<IPropertyOwnerScope>().Select(t => CreateIntersectGroupConceptScope(registry, t, concept)));
                    case IDocumentCatalog documentCatalog:
                        return new UnionPropertyOwnerScope(
                            registry, documentCatalog.RootNodes.OfType<IPropertyOwnerScope>().Select(t => CreateIntersectGroupConceptScope(registry, t, concept)));
                }
            }

            return new IntersectPropertyOwnerScope(registry, catalogScope, concept);
        }

        /// <summary>
        /// Builds the intersection of a single group with a concept. A visible multi-group is
        /// resolved eagerly into a fixed scope of matching owners; any other scope gets the generic
        /// intersection.
        /// </summary>
        private static IPropertyOwnerScope CreateIntersectGroupConceptScope(IPropertiesModelRegistry registry, IPropertyOwnerScope groupScope, IConcept concept)
        {
            if (concept.IsOwnConcept())
            {
                return new IntersectPropertyOwnerScope(registry, groupScope, concept);
            }

            if (groupScope is IMultiGroup group)
            {
                // A group hidden by MainObjectsFilter yields the fixed scope created without
                // owners, so nothing beneath it can appear.
                if (!registry.MainObjectsFilter.ShouldBeShown(group))
                {
                    return registry.ScopesPackageRegistry.CreateFixedPropertyOwnerScope(false);
                }

                List<IMultiGroup> validNodes = new List<IMultiGroup>();
                // Matching covers the concept and all its sub-concepts, and the ids are passed as
                // objects to the registry queries.
                List<Object> conceptIds = concept.SelfAndAllSubConcepts.Select(t => (object)t.Id).ToList();
                List<IMultiGroup> nodes = new List<IMultiGroup>();

                switch (group)
                {
                    case IGroup referenceGroup when registry.ScopesPackageRegistry.RequestReferenceCatalogNodeContainsClassificationItemsWithAnyOfConcepts(referenceGroup, conceptIds):
                        nodes.Add(referenceGroup);
                        break;
                    case IDocumentGroup documentGroup when registry.ScopesPackageRegistry.RequestDocumentCatalogNodeContainsDocumentsWithAnyOfConcepts(documentGroup, conceptIds):
                        nodes.Add(documentGroup);
                        break;
                }

                // If the group itself already holds matching items it is the only node needed;
                // otherwise its descendants are searched for the highest matching nodes.
                if (nodes.Count > 0)
                {
                    validNodes.Add(group);
                }
                else
                {
                    RecursiveGetValidMultiNodes(registry, group, validNodes, conceptIds);
                }

                if (validNodes.Count == 0)
                {
                    return registry.ScopesPackageRegistry.CreateFixedPropertyOwnerScope(false);
                }

                // The set removes owners reached through more than one valid node. Nodes are sent
                // to the registry in chunks of 100.
                HashSet<IPropertyOwner> owners = new HashSet<IPropertyOwner>();
                switch (group)
                {
                    case IGroup _:
                        foreach (IList<IMultiGroup> multiGroups in validNodes.SplitSequence(100))
                        {
                            IEnumerable<IElement> elements = registry.ScopesPackageRegistry.RequestClassificationItemsFromAnyOfReferenceCatalogNodesAndWithAnyOfConcepts(multiGroups, conceptIds);
                            foreach (IElement element in elements)
                            {
                                owners.Add(element);
                            }
                        }

                        break;
                    case IDocumentGroup _:
                        foreach (IList<IMultiGroup> multiGroups in validNodes.SplitSequence(100))
                        {
                            IEnumerable<IDocument> documents = registry.ScopesPackageRegistry.RequestDocumentsFromAnyOfDocumentCatalogNodesAndWithAnyOfConcepts(multiGroups, conceptIds);
                            foreach (IDocument document in documents)
                            {
                                owners.Add(document);
                            }
                        }

                        break;
                }

                // Owners are filtered for visibility again before the fixed scope is built from
                // them.
                IEnumerable<IPropertyOwner> resultOwners = owners.Where(t => registry.MainObjectsFilter.ShouldBeShown(t));
                return registry.ScopesPackageRegistry.CreateFixedPropertyOwnerScope(resultOwners, false);
            }

            return new IntersectPropertyOwnerScope(registry, groupScope, concept);
        }

        /// <summary>
        /// Tries to resolve the intersection of two unions from group ancestry without enumerating
        /// items. A group nested under a group on the other side lies inside both, so it belongs to
        /// the result.
        /// </summary>
        private static IPropertyOwnerScope CreateIntersectMultiScope(IPropertiesModelRegistry registry, IUnionPropertyOwnerScope baseUnionScope, IUnionPropertyOwnerScope inputUnionScope)
        {
            List<IGroup> baseGroups = baseUnionScope.Scopes.OfType<IGroup>().ToList();
            List<IGroup> inputGroups = inputUnionScope.Scopes.OfType<IGroup>().ToList();
            HashSet<IGroup> outEqGroup = new HashSet<IGroup>(baseGroups.Union(inputGroups));

            // With no groups on either side there is nothing to compare, so the generic
            // intersection scope is used.
            if (outEqGroup.Count == 0)
            {
                return new IntersectPropertyOwnerScope(registry, baseUnionScope, inputUnionScope);
            }

            // Groups present on both sides are kept outright. Parent nodes are fetched only for
            // groups on one side, because those are the ones the ancestry test below must inspect.
            HashSet<IGroup> inGroup = new HashSet<IGroup>(baseGroups.Intersect(inputGroups));
            outEqGroup.ExceptWith(inGroup);
            registry.StandardReferencesPackageRegistry.FetchAllParentNodes(outEqGroup);
            foreach (IGroup baseGroup in baseGroups)
            {
                foreach (IGroup inputGroup in inputGroups)
                {
                    // Example: base holds group B under parent A and input holds A, so B's parents
                    // contain A and B is kept as the narrower group.
                    if (baseGroup.AllParentNodes.Contains(inputGroup))
                    {
                        inGroup.Add(baseGroup);
                    }
                    else if (inputGroup.AllParentNodes.Contains(baseGroup))
                    {
                        inGroup.Add(inputGroup);
                    }
                }
            }

            // No group on either side lies in or under a group on the other, so ancestry gives no
            // answer and the generic scope is used.
            if (inGroup.Count == 0)
            {
                return new IntersectPropertyOwnerScope(registry, baseUnionScope, inputUnionScope);
            }

            // Members that are not groups cannot be checked by ancestry. They are intersected
            // generically with the other whole union, and the result is unioned with the matched
            // groups.
            List<IPropertyOwnerScope> outBaseGroup = baseUnionScope.Scopes.Except(baseGroups).ToList();
            List<IPropertyOwnerScope> outInputGroup = inputUnionScope.Scopes.Except(inputGroups).ToList();
            UnionPropertyOwnerScope unionPropertyOwnerScope = new UnionPropertyOwnerScope(registry, inGroup);
            if (outInputGroup.Count > 0)
            {
                return new UnionPropertyOwnerScope(registry, unionPropertyOwnerScope, new IntersectPropertyOwnerScope(registry, baseUnionScope, new UnionPropertyOwnerScope(registry, outInputGroup)));
            }

            if (outBaseGroup.Count != 0)
            {
                return new UnionPropertyOwnerScope(registry, unionPropertyOwnerScope, new IntersectPropertyOwnerScope(registry, new UnionPropertyOwnerScope(registry, outBaseGroup), inputUnionScope));
            }

            return unionPropertyOwnerScope;
        }
    }
}
