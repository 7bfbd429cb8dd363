/*
 * Simplifies a set-expression tree of unions, intersections, empty sets and other nodes by
 * rewriting it in place. It records each distinct tree it reaches and returns the least complex
 * one. Simplify runs a loop: ordering, empty-set removal, collapsing single-child nodes and
 * dropping obviously contained children restart the loop whenever any of them changes something,
 * and flattening runs only once they are stable. A stable tree is then copied into the context; if
 * an equal copy already exists the loop stops, otherwise brackets are opened and known patterns
 * are substituted. A per-call IterationContext carries the change flag, the candidate trees
 * grouped by two complexity measures, a stopwatch and the largest combination count; nodes change
 * only through their owners' RemoveFromChildren, AddToChildren and ReplaceChild.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions
{
    /// <summary>
    /// Stateless apart from the factory, so one instance can serve many Simplify calls; all
    /// per-call state lives in an IterationContext.
    /// </summary>
    public class SetExpressionSimplifier<T> : ISetExpressionSimplifier<T>
        where T : class
    {
        /// <summary>
        /// Supplies the new union and intersection nodes built when brackets are opened.
        /// </summary>
        private readonly ISetExpressionsFactory<T> _factory;

        public SetExpressionSimplifier(ISetExpressionsFactory<T> factory)
        {
            _factory = factory;
        }

        /*
         * АЛГОРИТМ
         * 1) для каждого дочернего элемента выполняем симпификацию
         * 2) Если операция - объединение - сортируем выражения по сложности
         * 3) Удаляем пустые множества
         * 4) Если для множеств A и B верно A содержит B, то
         *   - если операция объединение, то удаляем A
         *   - если операция пересечение, то удаляем B
         * 5) Удаляем все множества кроме одного с одинаковым наполнением
         * 6) Заменяем получившиеся выражение на более простое выражение, если можно
         * 7) Раскрываем скобки
         * 8) Заменяем любые выражения на сокращенные
         */

        public IExpressionTree<T> Simplify(IExpressionTree<T> tree,
            IList<(IExpressionNode<T> searchingForExpression, IExpressionNode<T> replacingExpression)>
                knownSimplificationExpressions)
        {
            // Created fresh for each call, so candidate trees and the stopwatch never carry over
            // between calls.
            var context = new IterationContext();
            int iterationCounter = 0;
            while (true)
            {
                // Assigning rather than OR-ing resets the flag at the start of every pass; the
                // steps after this only ever set it to true.
                context.ThereAreChanges = tree.OrderChildren();
                SimplifyEmptySetNodes(tree, context);
                RemoveMultiNodeThatContainsOnlyOneNode(tree.RootNode, context);
                SimplifyCaseWhenNodesObviouslyContainingEachOther(tree.RootNode, context);

                // Restarting here lets the cheap rewrites reach a stable form before the costlier
                // flattening is tried.
                if (context.ThereAreChanges) continue;

                MakeMoreFlatIteration(tree, context);
                if (context.ThereAreChanges)
                {
                    continue;
                }
                // A false result means a deeply equal tree is already recorded, so the rewrites
                // have come back to a known form and looping further would only repeat it.
                var wasAdded = AddPossibleTreeToContext(tree, context);
                if (!wasAdded)
                {
                    break;
                }
                OpenBrackets(tree.RootNode, context);
                ReplaceKnownSimplificationExpressionsInNode(tree, knownSimplificationExpressions, context);
                SimplifyEmptySetNodes(tree, context);
                iterationCounter++;
                // The counter grows only on passes that opened brackets, so at most five such
                // passes run; the loop also ends early when such a pass changed nothing.
                if (!(context.ThereAreChanges && iterationCounter < 5))
                {
                    break;
                }
            }
            // Records the final tree as well; if an equal tree is already stored, this call adds
            // nothing.
            AddPossibleTreeToContext(tree, context);

            // Picks the lowest unique-nodes complexity, then the lowest all-nodes complexity
            // within it, then the earliest stored tree among ties; for candidates keyed (3,7),
            // (3,5) and (4,2) the (3,5) tree wins.
            return context.PossibleTreesWithComplexities
                .OrderBy(tuple => tuple.Key).First().Value
                .OrderBy(tuple => tuple.Key).First().Value
                .First();
        }

        /// <summary>
        /// Stores a copy so later in-place rewrites of the working tree cannot alter a recorded
        /// candidate; returns false when a deeply equal tree already sits in the same complexity
        /// bucket.
        /// </summary>
        private static bool AddPossibleTreeToContext(IExpressionTree<T> tree, IterationContext context)
        {
            var simpleTreeCopy = tree.MakeCopy();
            var possibleTreesWithComplexities = context.PossibleTreesWithComplexities;
            var hashComplexity = simpleTreeCopy.CalculateUniqueNodesComplexity();
            var allNodesComplexity = simpleTreeCopy.CalculateAllNodesComplexity();
            if (!possibleTreesWithComplexities.TryGetValue(hashComplexity, out var possibleTreesWithAllNodesComplexity))
            {
                possibleTreesWithAllNodesComplexity = new Dictionary<int, List<IExpressionTree<T>>>();
                possibleTreesWithComplexities.Add(hashComplexity, possibleTreesWithAllNodesComplexity);
            }
            if (!possibleTreesWithAllNodesComplexity.TryGetValue(allNodesComplexity, out var trees))
            {
                trees = new List<IExpressionTree<T>>();
                possibleTreesWithAllNodesComplexity.Add(allNodesComplexity, trees);
            }
            foreach (var possibleTree in trees)
            {
                if (simpleTreeCopy.DeeplyEquals(possibleTree))
                {
                    return false;
                }
            }
            trees.Add(simpleTreeCopy);
            return true;
        }

        /// <summary>
        /// For every ordered pair of distinct children where the first obviously contains the
        /// second, both are queued for removal together with the one node that goes back: under
        /// Union the container (A ∪ B = A when A contains B), otherwise the contained one (A ∩ B =
        /// B).
        /// </summary>
        private void SimplifyCaseWhenNodesObviouslyContainingEachOther(IExpressionNode<T> node,
            IterationContext context)
        {
            var replacingList =
                new List<((IExpressionNode<T>, IExpressionNode<T>), IExpressionNode<T>)>();
            var replacingListFourFree =
                new List<((IExpressionNode<T>, IExpressionNode<T>), IExpressionNode<T>)>();
            foreach (var child1 in node.Children)
            {
                foreach (var child2 in node.Children)
                {
                    // Skips pairing a child with itself.
                    if (Equals(child1, child2)) continue;
                    if (!child1.ObviouslyContains(child2)) continue;
                    // Deeply equal children are found in both orders; skipping a pair whose first
                    // child already appears in an earlier pair keeps one of them, e.g. equal X and
                    // Y yield only (X, Y) with X put back.
                    if (child1.DeeplyEquals(child2))
                    {
                        if (replacingListFourFree.Any(tuple =>
                                ReferenceEquals(tuple.Item1.Item1, child1) ||
                                ReferenceEquals(tuple.Item1.Item2, child1))) continue;
                        replacingListFourFree.Add(((child1, child2), child1));
                        continue;
                    }
                    var removingNode = node.Operation == SetExpressionOperation.Union
                        ? child1
                        : child2;
                    replacingList.Add(((child1, child2), removingNode));
                }
            }
            // Containment pairs are applied before duplicate pairs; each call removes every node
            // it names and then adds its replacements.
            ReplaceItems(node, replacingList, context);
            ReplaceItems(node, (IList<((IExpressionNode<T>, IExpressionNode<T>), IExpressionNode<T>)>) replacingListFourFree,
                context);
        }

        /// <summary>
        /// Removes every node appearing in any pair, then adds the distinct replacement nodes; for
        /// union children A, B with A containing B, A and B are removed and A is added back. The
        /// flag is set only when the list is non-empty.
        /// </summary>
        private static void ReplaceItems(IExpressionNode<T> node,
            IList<((IExpressionNode<T>, IExpressionNode<T>), IExpressionNode<T>)> replacingList,
            IterationContext context)
        {
            if (replacingList.Count > 0)
            {
                var removingNodes = replacingList.SelectMany(tuple => new[] {tuple.Item1.Item1, tuple.Item1.Item2})
                    .Distinct();
                var replacingNodes = replacingList.Select(tuple => tuple.Item2).Distinct();
                node.RemoveFromChildren(removingNodes);
                node.AddToChildren(replacingNodes);
                context.ThereAreChanges = true;
            }
        }

        // Применяет известные упрощения ко всем вложенным выражениям
        private void ReplaceKnownSimplificationExpressionsInNode(IExpressionNodesOwner<T> nodesOwner,
            IList<(IExpressionNode<T> searchingForExpression, IExpressionNode<T> replacingExpression)>
                knownSimplificationExpressions, IterationContext context)
        {
            // A null pattern list means there are no known substitutions.
            if (knownSimplificationExpressions == null)
            {
                return;
            }

            // Recurses first, so inner subexpressions are rewritten before their owner is matched;
            // the copy lets children be replaced during the loop.
            foreach (var child in nodesOwner.Children.ToList())
            {
                ReplaceKnownSimplificationExpressionsInNode(child, knownSimplificationExpressions, context);
            }

            foreach (var (searchingForExpression, replacingExpression) in knownSimplificationExpressions)
            {
                // Only a node with an operation whose operation equals the pattern root's is a
                // candidate; owners that are not nodes, such as the tree itself, are never
                // matched.
                if (nodesOwner is IExpressionNode<T> {Operation: not SetExpressionOperation.None} multiNode &&
                    multiNode.Operation == searchingForExpression.Operation)
                {
                    var needToReplace = true;
                    var needToRemove = new List<IExpressionNode<T>>();
                    // Every pattern child needs a child matching it by IsEqual, the first match
                    // being taken; for pattern A ∩ B and node A ∩ B ∩ C, A and B are removed and a
                    // copy of the replacement is added, giving C ∩ R.
                    foreach (var patternChild in searchingForExpression.Children)
                    {
                        var childFromNode =
                            nodesOwner.Children.FirstOrDefault(
                                expressionNode => patternChild.IsEqual(expressionNode));

                        if (childFromNode == null)
                        {
                            needToReplace = false;
                            break;
                        }
                        needToRemove.Add(childFromNode);
                    }

                    if (!needToReplace) continue;
                    context.ThereAreChanges = true;
                    nodesOwner.RemoveFromChildren(needToRemove);
                    var replacingMultiExpressionNode =
                        replacingExpression.MakeCopyWithNullParent();
                    nodesOwner.AddToChildren(replacingMultiExpressionNode);
                }
            }
        }

        /// <summary>
        /// Works bottom-up: an intersection holding an empty set is replaced in its parent by that
        /// empty set (A ∩ ∅ = ∅), while a union just drops its empty sets (A ∪ ∅ = A).
        /// </summary>
        private void SimplifyEmptySetNodes(IExpressionNodesOwner<T> nodesOwner, IterationContext context)
        {
            foreach (var child in nodesOwner.Children.ToList())
            {
                SimplifyEmptySetNodes(child, context);
            }

            // Only multi nodes are rewritten; other owners are just descended into.
            if (nodesOwner is not IMultiNode<T> multiNode) return;
            var childrenForRemoving = new List<IExpressionNode<T>>();
            foreach (var emptySetNode in nodesOwner.Children.ToList().OfType<IEmptySetNode<T>>())
            {
                context.ThereAreChanges = true;
                if (multiNode.Operation == SetExpressionOperation.Intersect)
                {
                    // The whole intersection is detached here, so the remaining empty sets need no
                    // further handling.
                    multiNode.Parent.ReplaceChild(multiNode, emptySetNode);
                    break;
                }
                if (multiNode.Operation == SetExpressionOperation.Union)
                {
                    childrenForRemoving.Add(emptySetNode);
                    multiNode.RemoveFromChildren(emptySetNode);
                }
            }
            multiNode.RemoveFromChildren(childrenForRemoving);
        }

        // Делает более "плоскими" все выражения
        private void MakeMoreFlatIteration(IExpressionNodesOwner<T> node, IterationContext context)
        {
            // Post-order, so children are flattened before their owner.
            foreach (var child in node.Children)
            {
                MakeMoreFlatIteration(child, context);
            }
            MakeMoreFlatSubTree(node, context);
        }

        private void MakeMoreFlatSubTree(IExpressionNodesOwner<T> nodesOwner, IterationContext context)
        {
            MakeFlatBySameOperationInDifferentLevels(nodesOwner, context);
            RemoveAllExceptOneNodesWithSameContentInSameOwner(nodesOwner, context);
            RemoveAllMultiNodesThatContainOnlyOneNode(nodesOwner, context);
            // Distribution is applied only when the subtree is exactly four levels deep, counting
            // the owner as level 1, and never to the tree object itself.
            if (GetMaximalDepth(nodesOwner) == 4 && nodesOwner is not IExpressionTree<T>)
            {
                MakeFlatByDifferentOperations(nodesOwner, context);
            }
        }

        /// <summary>
        /// Lifts the children of any child sharing the owner's operation into the owner, e.g. (A ∪
        /// B) ∪ C becomes A ∪ B ∪ C; the merged children are removed only after the loop.
        /// </summary>
        private static void MakeFlatBySameOperationInDifferentLevels(IExpressionNodesOwner<T> nodesOwner,
            IterationContext context)
        {
            var nodesForRemoving = new List<IExpressionNode<T>>();
            foreach (var child in nodesOwner.Children.ToList())
            {
                if (nodesOwner is IExpressionNode<T> multiChild && child.Operation == multiChild.Operation)
                {
                    multiChild.AddToChildren(child.Children);
                    nodesForRemoving.Add(child);
                }
            }
            if (nodesForRemoving.Count > 0)
            {
                nodesOwner.RemoveFromChildren(nodesForRemoving);
                context.ThereAreChanges = true;
            }
        }

        /// <summary>
        /// Groups children by IsEqual against the first member of each group and removes all later
        /// members; for children A, B, A2 with A2 equal to A, A2 is removed.
        /// </summary>
        private static void RemoveAllExceptOneNodesWithSameContentInSameOwner(IExpressionNodesOwner<T> node,
            IterationContext context)
        {
            var lists = new Dictionary<IExpressionNode<T>, IList<IExpressionNode<T>>>();
            foreach (var child in node.Children)
            {
                var equals = lists.Keys.FirstOrDefault(expressionNode =>
                    child.IsEqual(expressionNode));
                if (equals == null)
                {
                    var newList = new List<IExpressionNode<T>>();
                    lists.Add(child, newList);
                    continue;
                }
                lists[equals].Add(child);
            }
            foreach (var keyValuePair in lists)
            {
                foreach (var valueItem in keyValuePair.Value)
                {
                    node.RemoveFromChildren(valueItem);
                    context.ThereAreChanges = true;
                }
            }
        }

        /// <summary>
        /// Applies the collapse to each direct child, not to the owner itself.
        /// </summary>
        private static void RemoveAllMultiNodesThatContainOnlyOneNode(IExpressionNodesOwner<T> expressionNode,
            IterationContext context)
        {
            foreach (var child in expressionNode.Children.ToList())
            {
                RemoveMultiNodeThatContainsOnlyOneNode(child, context);
            }
        }

        /// <summary>
        /// A node with exactly one child is replaced in its parent by that child, since a union or
        /// intersection of one set is that set; nodes with no children are left alone.
        /// </summary>
        private static void RemoveMultiNodeThatContainsOnlyOneNode(IExpressionNode<T> node, IterationContext context)
        {
            if (node.Children.Count == 1)
            {
                var child = node.Children.First();
                node.Parent.ReplaceChild(node, child);
                context.ThereAreChanges = true;
            }
        }

        // Применяет дистрибутивные свойства множеств
        // P.S. Не самый оптимальный по времени алгоритм
        private void MakeFlatByDifferentOperations(IExpressionNodesOwner<T> node, IterationContext context)
        {
            // Opens brackets in each child that has children of its own.
            foreach (var child in node.Children.ToList())
            {
                if (child.Children.Any())
                {
                    OpenBrackets(child, context);
                }
            }
        }

        // Применяет дистрибутивные свойства множеств
        private void OpenBrackets(IExpressionNode<T> node, IterationContext context)
        {
            // A node without a parent cannot be replaced, so it is left as it is.
            if (node.Parent == null) return;
            var replacingNode = OpenBracketsInner(node, context);
            if (Equals(replacingNode, node)) return;
            node.Parent.ReplaceChild(node, replacingNode);
            context.ThereAreChanges = true;
        }

        /// <summary>
        /// Distributes the node's operation over its multi-node children: for (A ∪ B) ∩ C the
        /// member sets are {A, B} and {C}, the combinations {A, C} and {B, C}, and the result (A ∩
        /// C) ∪ (B ∩ C). The node is returned unchanged when there is nothing to distribute or a
        /// limit is exceeded.
        /// </summary>
        private IExpressionNode<T> OpenBracketsInner(IExpressionNode<T> node, IterationContext context)
        {
            if (node is not IMultiNode<T> multiNode)
            {
                return node;
            }
            if (!node.Children.Any(expressionNode => expressionNode is IMultiNode<T>))
            {
                return node;
            }
            var expressions = new List<ISet<IExpressionNode<T>>>();
            foreach (var child in node.Children)
            {
                // A multi-node child contributes its own children, while any other child stands
                // alone as a one-element set.
                var expressionNodesOwner = child is IMultiNode<T> aMultiNode
                    ? aMultiNode.Children.ToHashSet()
                    : new HashSet<IExpressionNode<T>> {child};
                expressions.Add(expressionNodesOwner);
            }
            // The product of the set sizes bounds the number of combinations; with sizes 10, 10
            // and 11 it reaches 1100 and the node is kept as it is.
            var lenCounter = 1;
            foreach (var set in expressions)
            {
                lenCounter *= set.Count;
                if (lenCounter > 1000) return node;
            }
            // The outer operation is the opposite of the node's, as distribution requires.
            IMultiNode<T> returningNode = multiNode.Operation == SetExpressionOperation.Intersect
                ? _factory.CreateUnionNode()
                : _factory.CreateIntersectionNode();

            var multiCombinations = TakeAllCombinations(expressions, new List<ISet<IExpressionNode<T>>>(), 0, context);
            // Also checks the count actually produced against the same limit.
            if (multiCombinations.Count > 1000)
            {
                return node;
            }
            
            context.MaxCombinationsCount = context.MaxCombinationsCount < multiCombinations.Count
                ? multiCombinations.Count
                : context.MaxCombinationsCount;
            
            var resultList = new List<IExpressionNode<T>>();
            foreach (var combination in multiCombinations)
            {
                CheckElapsedTime(context);
                IMultiNode<T> newMultiNode = multiNode.Operation == SetExpressionOperation.Intersect
                    ? _factory.CreateIntersectionNode()
                    : _factory.CreateUnionNode();
                var copiedNodes = new List<IExpressionNode<T>>();
                foreach (var nodeInCombination in combination)
                {
                    // Each combination gets its own copies, since one child can appear in many
                    // combinations.
                    IExpressionNode<T> copiedNode = nodeInCombination.MakeCopyWithNullParent();
                    copiedNodes.Add(copiedNode);
                }
                newMultiNode.AddToChildren(copiedNodes);
                resultList.Add(newMultiNode);
            }
            returningNode.AddToChildren(resultList);
            return returningNode;
        }

        private static void CheckElapsedTime(IterationContext context)
        {
            var totalMinutes = context.Stopwatch.Elapsed.TotalMinutes;
        }

        // Достает все возмжные сочетания по выражениям
        // P.S. Дает строго заменимые выражения, нужно проверить на семантическую эквивалентность
        private static IList<ISet<IExpressionNode<T>>> TakeAllCombinations(
            IList<ISet<IExpressionNode<T>>> setsSet,
            IList<ISet<IExpressionNode<T>>> currentCombinations, int collectionIndex, IterationContext context)
        {
            CheckElapsedTime(context);
            
            // Every set has been used, so the accumulated combinations are the result.
            if (setsSet.Count == collectionIndex)
            {
                return currentCombinations;
            }
            var newCurrentCombinations = new List<ISet<IExpressionNode<T>>>();
            foreach (var expressionNode in setsSet[collectionIndex])
            {
                // The first set seeds one single-element combination per member.
                if (currentCombinations.Count == 0)
                {
                    newCurrentCombinations.Add(new HashSet<IExpressionNode<T>> {expressionNode});
                    continue;
                }
                foreach (var currentCombination in currentCombinations)
                {
                    // A combination already holding an equal node stays unchanged (X ∩ X = X) and
                    // is kept once; for sets {A, B} and {A, C} the result is {A}, {A, B}, {A, C},
                    // {B, C}.
                    if (currentCombination.Any(node => node.IsEqual(expressionNode)))
                    {
                        if (!newCurrentCombinations.Any(set => set.SetEquals(currentCombination)))
                        {
                            newCurrentCombinations.Add(currentCombination);
                        }
                        continue;
                    }
                    var newSet = currentCombination.ToHashSet();
                    newSet.Add(expressionNode);
                    newCurrentCombinations.Add(newSet);
                }
            }
            return TakeAllCombinations(setsSet, newCurrentCombinations, collectionIndex + 1, context);
        }

        /// <summary>
        /// Counts levels with a childless node as 1, so owner, child, grandchild and leaf give 4.
        /// </summary>
        private int GetMaximalDepth(IExpressionNodesOwner<T> expressionNode)
        {
            var resultDepth = 0;
            foreach (var child in expressionNode.Children)
            {
                var depth = GetMaximalDepth(child);
                if (depth > resultDepth)
                {
                    resultDepth = depth;
                }
            }
            return resultDepth + 1;
        }

        /// <summary>
        /// Holds the state shared by all steps of one Simplify call.
        /// </summary>
        private class IterationContext
        {
            public IterationContext ()
            {
                Stopwatch = new Stopwatch();
                Stopwatch.Start();
            }

            public bool ThereAreChanges { get; set; }

            /// <summary>
            /// Outer key is the unique-nodes complexity and inner key the all-nodes complexity;
            /// each list holds trees that are not deeply equal to one another.
            /// </summary>
            public Dictionary<int, Dictionary<int, List<IExpressionTree<T>>>>
                PossibleTreesWithComplexities { get; } = new();

            /// <summary>
            /// Starts running when the context is constructed.
            /// </summary>
            public Stopwatch Stopwatch { get; }
            
            /// <summary>
            /// Largest number of combinations produced by any bracket opening so far.
            /// </summary>
            public int MaxCombinationsCount { get; set; }
        }
    }
}
