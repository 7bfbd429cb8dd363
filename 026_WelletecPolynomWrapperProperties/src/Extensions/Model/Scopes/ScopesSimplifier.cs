/*
 * Simplifies a property owner scope built from unions, intersections and named wrappers by
 * treating it as a set expression over its leaf scopes. The scope is flattened into an expression
 * tree, and its leaves are gathered into one shared set while the tree is built. Each pair of
 * distinct leaves is then checked for a known union or intersection result, such as a sub/super
 * relation between concepts or structure items, or, for group owners, between a concept and a
 * concept appointer. These results become pattern/replacement node pairs for the factory's
 * simplifier, and the simplified tree is turned back into scope objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes
{
    public static class ScopesSimplifier
    {
        /// <summary>
        /// T is used only to decide whether the concept-versus-appointer rule applies, which
        /// happens when T is assignable to IGroupPropertyOwner. The steps must run in this order,
        /// because the pair analysis reads the leaf set that the tree builder fills.
        /// </summary>
        public static IPropertyOwnerScope SimplifyScope<T>(IPropertyOwnerScope propertyOwnerScope, IPropertiesModelRegistry registry) where T : IPropertyOwner
        {
            SetExpressionsFactory<IPropertyOwnerScope> factory = new SetExpressionsFactory<IPropertyOwnerScope>();
            IExpressionTree<IPropertyOwnerScope> tree = factory.CreateTree();
            // Filled by BuildSetExpressionTree with every leaf scope; being a set, equal leaves
            // appearing in several places of the expression are analysed once.
            HashSet<IPropertyOwnerScope> collectedNodes = new HashSet<IPropertyOwnerScope>();

            bool haveSimplifyingContent = BuildSetExpressionTree(tree, propertyOwnerScope, factory, collectedNodes);
            SetExpressionPrinter<IPropertyOwnerScope> printer = new SetExpressionPrinter<IPropertyOwnerScope>();
            // When the builder reports false, the input scope is returned unchanged and no
            // registry lookups are made.
            if (!haveSimplifyingContent)
            {
                return propertyOwnerScope;
            }

            ISet<KnownSetOperationResult> knownSetOperationResults = GetKnownSetOperationResults<T>(collectedNodes, registry);
            // Only pairs with a known result become replacement rules; pairs left at None are
            // dropped here.
            IList<(IExpressionNode<IPropertyOwnerScope>, IExpressionNode<IPropertyOwnerScope>)> list = CreateReplacingList(knownSetOperationResults, factory);

            ISetExpressionSimplifier<IPropertyOwnerScope> simplifier = factory.CreateSetExpressionSimplifier();
            tree = simplifier.Simplify(tree, list);
            // The tree's root node is converted back, so the result is a new scope graph rather
            // than a modified input.
            return RecreateSimplifiedScope(tree.RootNode, registry);
        }

        /// <summary>
        /// None means no simplification is known for the pair, Empty means the operation yields an
        /// empty set, and Scope means it yields the scope stored in Result.
        /// </summary>
        private enum KnownSetOperationResultType
        {
            None,
            Empty,
            Scope
        }

        /// <summary>
        /// Converts an expression node back into a scope recursively: intersections are folded
        /// pairwise, unions become one UnionPropertyOwnerScope over all converted children, and
        /// simple nodes return their stored scope.
        /// </summary>
        private static IPropertyOwnerScope RecreateSimplifiedScope(IExpressionNode<IPropertyOwnerScope> node, IPropertiesModelRegistry registry)
        {
            if (node.Operation == SetExpressionOperation.Intersect)
            {
                // Starts as null so the first child becomes the seed; each later child is
                // intersected with the running result, so children A, B, C give
                // Intersect(Intersect(A, B), C). An intersection with no children returns null.
                IPropertyOwnerScope scope = null;
                foreach (var item in node.Children)
                {
                    IPropertyOwnerScope tempScope = RecreateSimplifiedScope(item, registry);
                    if (scope != null)
                    {
                        scope = IntersectPropertyOwnerScope.CreateIntersectScope(registry, scope, tempScope);
                    }

                    if (scope == null)
                    {
                        scope = tempScope;
                    }
                }

                return scope;
            }
            else if (node.Operation == SetExpressionOperation.Union)
            {
                List<IPropertyOwnerScope> scopes = new List<IPropertyOwnerScope>();
                foreach (var item in node.Children)
                {
                    scopes.Add(RecreateSimplifiedScope(item, registry));
                }

                return new UnionPropertyOwnerScope(registry, scopes);
            }
            else if (node.Operation == SetExpressionOperation.None)
            {
                return node.Content;
            }

            // Any node operation other than Intersect, Union or None is rejected here.
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Builds one rule per known result: a pattern node with the operation and both operands as
        /// simple children, paired with the node that should replace it.
        /// </summary>
        private static IList<(IExpressionNode<IPropertyOwnerScope>, IExpressionNode<IPropertyOwnerScope>)> CreateReplacingList(ISet<KnownSetOperationResult> knownSetOperationResults, SetExpressionsFactory<IPropertyOwnerScope> setExpressionTreeFactory)
        {
            List<(IExpressionNode<IPropertyOwnerScope>, IExpressionNode<IPropertyOwnerScope>)> result = new List<(IExpressionNode<IPropertyOwnerScope>, IExpressionNode<IPropertyOwnerScope>)>();
            foreach (var knownResult in knownSetOperationResults)
            {
                if (knownResult.ResultType != KnownSetOperationResultType.None)
                {
                    //Создаем связку из ноды одной из известных операций и ноду с результатом операции
                    IMultiNode<IPropertyOwnerScope> oldNode = setExpressionTreeFactory.CreateMultiNode(knownResult.Operation);
                    // Operands are added in the hash-code order fixed by KnownSetOperationResult,
                    // so both orderings of a pair yield the same pattern.
                    ISimpleNode<IPropertyOwnerScope> leftNode = setExpressionTreeFactory.CreateSimpleNode(knownResult.LeftOperand);
                    oldNode.AddToChildren(leftNode);
                    ISimpleNode<IPropertyOwnerScope> rightNode = setExpressionTreeFactory.CreateSimpleNode(knownResult.RightOperand);
                    oldNode.AddToChildren(rightNode);
                   
                    IExpressionNode<IPropertyOwnerScope> newNode = null;
                    if (knownResult.ResultType == KnownSetOperationResultType.Empty)
                    {
                        newNode = setExpressionTreeFactory.CreateEmptySetNode();
                    }
                    else if (knownResult.ResultType == KnownSetOperationResultType.Scope)
                    {
                        newNode = setExpressionTreeFactory.CreateSimpleNode(knownResult.Result);
                    }

                    // Each tuple is (pattern, replacement); the simplifier receives the whole list
                    // at once.
                    result.Add((oldNode, newNode));
                }
            }

            return result;
        }

        /// <summary>
        /// Describes one binary operation on two leaf scopes and, once known, its result. Equality
        /// and hashing cover only the operands and operation, so a HashSet holds at most one entry
        /// per unordered pair and operation.
        /// </summary>
        private class KnownSetOperationResult
        {
            public KnownSetOperationResult(IPropertyOwnerScope leftOperand, IPropertyOwnerScope rightOperand, SetExpressionOperation operation)
            {
                // Sorting operands by hash code makes (A, B) and (B, A) store the same LeftOperand
                // and RightOperand, which is what lets the second visit of a pair be detected as a
                // duplicate.
                if (leftOperand.GetHashCode() < rightOperand.GetHashCode())
                {
                    LeftOperand = leftOperand;
                    RightOperand = rightOperand;
                }
                else
                {
                    LeftOperand = rightOperand;
                    RightOperand = leftOperand;
                }
                Operation = operation;
            }

            public IPropertyOwnerScope LeftOperand { get; }
            public IPropertyOwnerScope RightOperand { get; }
            /// <summary>
            /// Stays None until one of the SetResult overloads is called.
            /// </summary>
            public KnownSetOperationResultType ResultType { get; private set; } = KnownSetOperationResultType.None;
            public SetExpressionOperation Operation { get; }
            public IPropertyOwnerScope Result { get; private set; }
            public void SetResult(IPropertyOwnerScope result)
            {
                ResultType = KnownSetOperationResultType.Scope;
                Result = result;
            }
            public void SetResult(KnownSetOperationResultType result)
            {
                ResultType = result;
            }


            /// <summary>
            /// ResultType and Result are deliberately excluded, so a freshly built entry matches
            /// one already stored with a result.
            /// </summary>
            protected bool Equals(KnownSetOperationResult other)
            {
                return Equals(LeftOperand, other.LeftOperand) && Equals(RightOperand, other.RightOperand) && Operation == other.Operation;
            }

            public override bool Equals(object? obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != this.GetType()) return false;
                return Equals((KnownSetOperationResult)obj);
            }

            public override int GetHashCode()
            {
                return HashCode.Combine(LeftOperand, RightOperand, (int)Operation);
            }
        }

        /// <summary>
        /// Compares every ordered pair of distinct leaves, so each unordered pair is visited twice;
        /// the returned set keeps the first entry per pair and operation. With n leaves this makes
        /// n*(n-1) calls.
        /// </summary>
        private static ISet<KnownSetOperationResult> GetKnownSetOperationResults<T>(ISet<IPropertyOwnerScope> collectedSimpleNodes, IPropertiesModelRegistry registry) where T : IPropertyOwner
        {
            HashSet<KnownSetOperationResult> collectedKnownSetOperationResults = new HashSet<KnownSetOperationResult>();
            foreach (var firstIterator in collectedSimpleNodes)
            {
                foreach (var secondIterator in collectedSimpleNodes)
                {
                    if (!firstIterator.Equals(secondIterator))
                    {
                        GetKnownSetOperationResult<T>(firstIterator, secondIterator, collectedKnownSetOperationResults, registry);
                    }
                }
            }

            return collectedKnownSetOperationResults;
        }
        /// <summary>
        /// Adds union and intersection entries for the pair to the shared set and fills in their
        /// results when a rule applies. Results are set only when the intersection entry is newly
        /// added, so the work for a pair runs once, on its first visit, and the union entry set
        /// alongside it is the instance stored in the set.
        /// </summary>
        private static void GetKnownSetOperationResult<T>(IPropertyOwnerScope firstIterator, IPropertyOwnerScope secondIterator, ISet<KnownSetOperationResult> collectedKnownOperationResults, IPropertiesModelRegistry registry) where T : IPropertyOwner
        {
            if (firstIterator is IConcept firstConcept)
            {
                if (secondIterator is IConcept secondConcept)
                {
                    KnownSetOperationResult unionOperation = new KnownSetOperationResult(firstConcept, secondConcept, SetExpressionOperation.Union);
                    collectedKnownOperationResults.Add(unionOperation);

                    KnownSetOperationResult intersectionOperation = new KnownSetOperationResult(firstConcept, secondConcept, SetExpressionOperation.Intersect);
                    // Add returns false on the mirrored visit of the same pair, skipping the
                    // repeated IsSubFor checks.
                    if (collectedKnownOperationResults.Add(intersectionOperation))
                    {
                        if (firstConcept.IsSubFor(secondConcept) || secondConcept.IsSubFor(firstConcept))
                        {
                            // Example: if A.IsSubFor(B) is true, superConcept is B and subConcept
                            // is A, so A union B becomes B and A intersect B becomes A.
                            IConcept superConcept = firstConcept.IsSubFor(secondConcept) ? secondConcept : firstConcept;
                            IConcept subConcept = superConcept.Equals(firstConcept) ? secondConcept : firstConcept;
                            unionOperation.SetResult(superConcept);
                            intersectionOperation.SetResult(subConcept);
                        }
                    }
                }
            }

            if (firstIterator is IStructureItem firstStructureItem)
            {
                if (secondIterator is IStructureItem secondStructureItem)
                {
                    // Same sub/super rule as for concepts, applied to structure items; the items
                    // are cast back to scopes because results are stored as IPropertyOwnerScope.
                    KnownSetOperationResult unionOperation = new KnownSetOperationResult(firstIterator, secondIterator, SetExpressionOperation.Union);
                    collectedKnownOperationResults.Add(unionOperation);

                    KnownSetOperationResult intersectionOperation = new KnownSetOperationResult(firstIterator, secondIterator, SetExpressionOperation.Intersect);
                    if (collectedKnownOperationResults.Add(intersectionOperation))
                    {
                        if (firstStructureItem.IsSubFor(secondStructureItem) || secondStructureItem.IsSubFor(firstStructureItem))
                        {
                            IStructureItem superConcept = firstStructureItem.IsSubFor(secondStructureItem) ? secondStructureItem : firstStructureItem;
                            IStructureItem subConcept = superConcept.Equals(firstStructureItem) ? secondStructureItem : firstStructureItem;
                            unionOperation.SetResult((IPropertyOwnerScope)superConcept);
                            intersectionOperation.SetResult((IPropertyOwnerScope)subConcept);
                        }
                    }
                }
            }

            // The concept-versus-appointer rule is used only when the owners being scoped are
            // group owners.
            if (typeof(IGroupPropertyOwner).IsAssignableFrom(typeof(T)))
            {
                //Если одна нода это группа классификации, а вторая - известное поддерево
                if (((firstIterator is IConcept) && (secondIterator is IConceptAppointer)) ||
                    ((firstIterator is IConceptAppointer) && (secondIterator is IConcept)))
                {
                    // Exactly one side is the concept and the other the appointer, whichever order
                    // the pair arrived in.
                    IConcept concept = (firstIterator as IConcept) ?? (secondIterator as IConcept);
                    IConceptAppointer conceptAppointer = (firstIterator as IConceptAppointer) ?? (secondIterator as IConceptAppointer);

                    KnownSetOperationResult unionOperation = new KnownSetOperationResult(firstIterator, secondIterator, SetExpressionOperation.Union);
                    collectedKnownOperationResults.Add(unionOperation);

                    KnownSetOperationResult intersectionOperation = new KnownSetOperationResult(firstIterator, secondIterator, SetExpressionOperation.Intersect);
                    if (collectedKnownOperationResults.Add(intersectionOperation))
                    {
                        // If the appointer is assigned the concept itself or any of its
                        // sub-concepts, the appointer is treated as contained in the concept: the
                        // union is the concept and the intersection is the appointer.
                        if (conceptAppointer.AllAppointedConcepts.Any(appointedConcept => appointedConcept.Concept.IsSubFor(concept) || appointedConcept.Concept == concept))
                        {
                            IPropertyOwnerScope superConcept = concept;
                            IPropertyOwnerScope subConcept = (IPropertyOwnerScope)conceptAppointer;
                            unionOperation.SetResult(superConcept);
                            intersectionOperation.SetResult(subConcept);
                        }
                        else
                        {
                            // The appointer must also be an IStructureItem, or the cast throws.
                            // When no descendant item can hold the concept either, the
                            // intersection is recorded as empty, while the union stays unknown.
                            if (!StructureItemContainsSomeSubItemsWithConceptOrSubConceptOrSomeMultiClassifiedItems((IStructureItem)conceptAppointer, concept, registry))
                            {
                                intersectionOperation.SetResult(KnownSetOperationResultType.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as a descendant structure item is assigned the concept or one of
        /// its sub-concepts, or is a multi-group with at least one catalogued element; otherwise
        /// false, including when there are no descendants.
        /// </summary>
        private static bool StructureItemContainsSomeSubItemsWithConceptOrSubConceptOrSomeMultiClassifiedItems(IStructureItem structureItem, IConcept concept, IPropertiesModelRegistry registry)
        {
            //Предзагрузка
            var subProductionProgramOperations = structureItem.AllChildStructureItems;
            // Loads the appointed-concept role for all descendants in one batch, so the loop below
            // does not fetch them item by item.
            registry.ConceptsPackageRegistry.FetchManyEndRoleObjects(subProductionProgramOperations, IConceptAppointerDataProxy.RoleCustomizedAppointedConcept);
            //Проверка
            foreach (var item in structureItem.AllChildStructureItems)
            {
                // Every descendant is cast to IConceptAppointer, so a descendant that is not one
                // makes this throw.
                if (((IConceptAppointer)item).AllAppointedConcepts.Any(appointedConcept => appointedConcept.Concept.IsSubFor(concept) || appointedConcept.Concept == concept))
                {
                    return true;
                }

                if (item is IMultiGroup multiGroup)
                {
                    // A multi-group with any multi-catalogued element counts as possibly holding
                    // the concept, so the intersection is not marked empty.
                    if (multiGroup.MultiCatalogedElement.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends the node for sourceScope to nodesOwner and recurses into compound scopes; only
        /// non-compound scopes become leaves and are added to collectedSimpleNodes. The returned
        /// flag stops the traversal early when a child reports false.
        /// </summary>
        private static bool BuildSetExpressionTree(IExpressionNodesOwner<IPropertyOwnerScope> nodesOwner, IPropertyOwnerScope sourceScope, ISetExpressionsFactory<IPropertyOwnerScope> factory, ISet<IPropertyOwnerScope> collectedSimpleNodes)
        {
            bool result = true;
            // A union scope becomes one union node with a child for each member scope, in member
            // order.
            if (sourceScope is IUnionPropertyOwnerScope unionScope)
            {
                IMultiNode<IPropertyOwnerScope> unionNode = factory.CreateUnionNode();
                nodesOwner.AddToChildren(unionNode);
                foreach (var scope in unionScope.Scopes)
                {
                    result = BuildSetExpressionTree(unionNode, scope, factory, collectedSimpleNodes);
                    if (!result)
                    {
                        break;
                    }
                }
            }
            else if (sourceScope is IntersectPropertyOwnerScope intersectScope)
            {
                // An intersect scope always gives two children, BaseScope first and then
                // InputScope; if the base branch fails, the input branch is not built.
                IMultiNode<IPropertyOwnerScope> setIntersectionNode = factory.CreateIntersectionNode();
                nodesOwner.AddToChildren(setIntersectionNode);
                result = BuildSetExpressionTree(setIntersectionNode, intersectScope.BaseScope, factory, collectedSimpleNodes);
                if (!result)
                {
                    return false;
                }

                result = BuildSetExpressionTree(setIntersectionNode, intersectScope.InputScope, factory, collectedSimpleNodes);
            }
            else if (sourceScope is NamedPropertyOwnerScope namedScope)
            {
                // A named scope adds no node of its own; its inner scope is attached directly to
                // the current owner, so the name is not kept in the simplified result.
                result = BuildSetExpressionTree(nodesOwner, namedScope.Scope, factory, collectedSimpleNodes);
            }
            else
            {
                ISimpleNode<IPropertyOwnerScope> simpleNode = factory.CreateSimpleNode(sourceScope);
                nodesOwner.AddToChildren(simpleNode);
                // Leaves are recorded here so GetKnownSetOperationResults can pair them up later.
                collectedSimpleNodes.Add(sourceScope);
            }
            return result;
        }
    }
}
