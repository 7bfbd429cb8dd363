/*
 * Implements text filtering for the core tree: it decides whether an item matches, collects
 * matching persistent objects with their ancestors, and steps to the next or previous matching
 * node. Subclasses supply SupportedTypesWithFilteringMemberNames, which lists the member names
 * searched per runtime class and per filter option flag. Only options whose flags are set in
 * TreeFilterOptions are used. Matching is a case-insensitive substring test of FilterString, with
 * RTF members converted to plain text first. GetFilteredItemsWithAllParents runs the search and
 * the PrefetchParents hook, then keeps only hits whose ancestor chains, walked through the tree's
 * Iterator, reach the root or an accepted object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welletec.Polynom.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView
{
    public abstract class CoreVirtualTreeFilter : VirtualTreeFilter
    {
        private readonly CoreTree _tree;
        protected readonly IModelRegistry ModelRegistry;

        /// <summary>
        /// Keyed by runtime class, then by option flag, with the member names whose values are
        /// searched under that flag.
        /// </summary>
        public abstract Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames
        { get; }

        public abstract IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions();

        protected CoreVirtualTreeFilter(IModelRegistry modelRegistry, CoreTree tree) : base(tree)
        {
            ModelRegistry = modelRegistry;
            _tree = tree;
        }

        /// <summary>
        /// Returns true on the first member of the object's runtime class, under an enabled option,
        /// whose value contains the filter text. Objects of classes missing from the map never
        /// match.
        /// </summary>
        public override bool ItemIsFilterSuitable(object item)
        {
            if (!(item is IModelObject modelObject))
                return false;

            var runtimeClass = modelObject.Data.TypeInfo;
            SupportedTypesWithFilteringMemberNames.TryGetValue(runtimeClass, out var options);
            if (options == null)
            {
                return false;
            }

            foreach (var runtimeClassOptionPair in options)
            {
                var treeFilterOptions = runtimeClassOptionPair.Key;
                if (!TreeFilterOptions.HasFlag(treeFilterOptions))
                {
                    continue;
                }
                foreach (var memberName in runtimeClassOptionPair.Value)
                {
                    if (ItemIsFilterSuitable(modelObject, runtimeClass, memberName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the value through a public CLR property named like the member, not through the
        /// data layer; if there is no such property, there is no match.
        /// </summary>
        protected virtual bool ItemIsFilterSuitable(IModelObject modelObject, IRunTimeClass @class, string memberName)
        {
            // When the class has no such member, member stays null and the plain string branch
            // runs.
            @class.TryGetMember(memberName, out var member);
            if (member is IRunTimePrimitiveAttribute primitiveAttribute && primitiveAttribute.DataType == RunTimePrimitiveDataType.Rtf)
            {
                var modelObjectType = modelObject.GetType();
                var property = modelObjectType.GetProperty(memberName);
                if (property != null)
                {
                    var propertyValue = (string)property.GetValue(modelObject);
                    // Both sides are lower-cased, so "Bolt" matches the filter "OL".
                    if ((propertyValue != null ? RtfValueTools.RtfToPlainText(propertyValue) : string.Empty).ToLower().Contains(FilterString.ToLower()))
                    {
                        return true;
                    }
                }
            }

            else {
                var modelObjectType = modelObject.GetType();
                var property = modelObjectType.GetProperty(memberName);
                if (property != null &&
                    ((string)property.GetValue(modelObject) ??
                     string.Empty).ToLower()
                    .Contains(FilterString.ToLower()))
                {
                    return true;
                }
            }


            return false;
        }

        protected virtual IList<IModelObject> GetObjectsByClass(IRunTimeClass @class)
        {
            return ModelRegistry.GetObjectCollection(@class, DataObjectLoadType.Shallow).ToList();
        }

        /// <summary>
        /// The class argument is not used; objects are loaded shallowly from the given identifiers
        /// only.
        /// </summary>
        protected virtual IList<IModelObject> GetObjectsByClass(IRunTimeClass @class,
            IEnumerable<CoreObjectIdentifier> itemsIdentifiers)
        {
            return ModelRegistry.GetObjects(itemsIdentifiers, DataObjectLoadType.Shallow);
        }

        /// <summary>
        /// Picks one of three strategies by member. An undeclared member is matched in memory
        /// through reflection on every object of the class. An RTF attribute is batch-fetched and
        /// matched after conversion to text. Any other member becomes a case-insensitive Contains
        /// query run by the registry, and the returned ids are then loaded.
        /// </summary>
        protected virtual IList<IModelObject> GetFilteredItems(IRunTimeClass @class, string memberName)
        {
            if (!@class.TryGetMember(memberName, out var member))
            {
                var objects = GetObjectsByClass(@class);
                var foundedItemsByName = new HashSet<IModelObject>();
                foreach (var obj in objects)
                {
                    var modelObjectType = obj.GetType();
                    var property = modelObjectType.GetProperty(memberName);
                    if ((property?.GetValue(obj) as string ?? string.Empty).ToLower()
                        .Contains(FilterString.ToLower()))
                    {
                        foundedItemsByName.Add(obj);
                    }
                }
                return foundedItemsByName.ToList();
            }

            // A declared member must be a primitive attribute here, because this cast throws for
            // any other member kind.
            if (((IRunTimePrimitiveAttribute)member).DataType == RunTimePrimitiveDataType.Rtf)
            {
                var objects = GetObjectsByClass(@class);
                // Loads this one RTF attribute for all objects in a single call, before the loop
                // reads it from Data.
                ModelRegistry.FetchAttributes(objects.Select(t => t.Data), new[] { (IRunTimePrimitiveAttribute)member });

                var foundedItemsByName = new HashSet<IModelObject>();
                foreach (var obj in objects)
                {
                    var rtfValue = (string)obj.Data.GetMemberValue(member);
                    if ((rtfValue != null ? RtfValueTools.RtfToPlainText(rtfValue) : string.Empty).ToLower().Contains(FilterString.ToLower()))
                    {
                        foundedItemsByName.Add(obj);
                    }
                }
                return foundedItemsByName.ToList();
            }
            else
            {
                var searchFromSrc = ModelRegistry.CreateSearchQuery(@class);
                // The filter text is escaped and wrapped in wildcards, e.g. 50% becomes %50[%]% in
                // the pattern.
                var search = searchFromSrc.ConditionTree.Add(member, ComparisonMethod.Contains, "%" + GetEscapedForSqlString(FilterString) + "%", LogicalOperator.And);
                search.IgnoreCase = true;
                var filteredObjectIds = searchFromSrc.Execute();
                return GetObjectsByClass(@class, filteredObjectIds);
            }
        }

        private string GetEscapedForSqlString(string sourceString)
        {
            // It is required to escape only '%' symbol to avoid errors in SQL-like query
            return sourceString.Replace("%", "[%]");
        }

        /// <summary>
        /// Appends without de-duplication. An object found through two members appears twice, and
        /// the ancestor pass skips the second copy because it is already accepted.
        /// </summary>
        private void AddFilteredItemsToAllFilteredForPersistent(IRunTimeClass @class, List<IIdentificable> allFiltered,
            string propertyName)
        {
            var filterResult = GetFilteredItems(@class, propertyName);
            allFiltered.AddRange(filterResult);
        }

        protected override ISet<CoreObjectIdentifier> GetFilteredItemsWithAllParents()
        {
            var allFiltered = GetAllFilterSuitableItems();
            return AddItemsWithAllParentsToFilteredList(allFiltered);
        }

        /// <summary>
        /// Non-persistent classes are skipped entirely. PrefetchParents runs once with all hits,
        /// after collection and before the ancestor walk.
        /// </summary>
        protected List<IIdentificable> GetAllFilterSuitableItems()
        {
            var allFiltered = new List<IIdentificable>();
            foreach (var runtimeClassOptionsPair in SupportedTypesWithFilteringMemberNames)
            {
                var runtimeClass = runtimeClassOptionsPair.Key;
                var memberNamesByOption = runtimeClassOptionsPair.Value;
                if (!runtimeClass.IsPersistent)
                    continue;

                foreach (var memberNamesByOptionPair in memberNamesByOption) {
                    var option = memberNamesByOptionPair.Key;
                    var memberNames = memberNamesByOptionPair.Value;
                    if (!TreeFilterOptions.HasFlag(option)) 
                        continue;
                    foreach (var memberName in memberNames) {
                        AddFilteredItemsToAllFilteredForPersistent(runtimeClass, allFiltered, memberName);
                    }
                }
            }

            PrefetchParents(allFiltered);
            return allFiltered;
        }

        /// <summary>
        /// Does nothing here; overrides receive the full hit list before any Iterator.GetParents
        /// call.
        /// </summary>
        protected virtual void PrefetchParents(List<IIdentificable> allFiltered)
        {
        }

        /// <summary>
        /// Ищет родителей для объекто фильтрованного списка из type и property.
        /// </summary>
        protected ISet<CoreObjectIdentifier> AddItemsWithAllParentsToFilteredList(IList<IIdentificable> allFiltered)
        {
            // Each hit's ancestor set is built separately and merged only if it reaches the root
            // or an accepted object. Example: hit X under P under the root adds {X, P}; a later
            // hit Y under P stops at P and adds only {Y}. A hit whose parents never reach the root
            // adds nothing, and the root itself is never added.
            var resultHash = new HashSet<IIdentificable>();
            foreach (var item in allFiltered)
            {
                var localResult = new HashSet<IIdentificable>();
                AddItemWithAllParentsToFilteredList(item, localResult, resultHash, out var needAddResultToFilteredList);
                if (needAddResultToFilteredList)
                {
                    foreach (var res in localResult)
                    {
                        resultHash.Add(res);
                    }
                }
            }
            return resultHash.Select(CoreObjectIdentifier.Create).ToHashSet();
        }

        /// <summary>
        /// The result set is shared by all branches. When one parent chain reaches the root,
        /// ancestors collected on branches that did not are added too. A parentless object that is
        /// not the root reports false.
        /// </summary>
        private void AddItemWithAllParentsToFilteredList(IIdentificable @object, HashSet<IIdentificable> result, HashSet<IIdentificable> fullFilteredList, out bool needAddResultToFilteredList)
        {
            var owners = new List<IIdentificable>();
            if (Equals(@object, _tree.Root) || fullFilteredList.Contains(@object))
            {
                needAddResultToFilteredList = true;
                return;
            }
            result.Add(@object);
            _tree.Iterator.GetParents(@object, owners);
            var needToAdd = false;
            foreach (var item in owners)
            {
                AddItemWithAllParentsToFilteredList(item, result, fullFilteredList, out var needAdd);
                if (needAdd)
                {
                    needToAdd = true;
                }
            }

            needAddResultToFilteredList = needToAdd;
        }

        /// <summary>
        /// Pre-order depth-first search; with checkThis false, the start node itself is skipped but
        /// its whole subtree is searched.
        /// </summary>
        private TreeElement InnerGetNextFilterSuitableTreeNodeDown(TreeElement currentItem, bool checkThis)
        {
            if (checkThis && ItemIsFilterSuitable(currentItem.NodeObject))
            {
                return currentItem;
            }

            return currentItem.Children.Select(t => InnerGetNextFilterSuitableTreeNodeDown(t, true))
                .FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// Finds the next match in pre-order after the start: first its subtree, then each later
        /// sibling's subtree, climbing to the parent when siblings run out. Ancestors are not
        /// rechecked while climbing, because they come before the start in that order. Returns null
        /// after the top node's last child.
        /// </summary>
        private TreeElement InnerGetNextFilterSuitableTreeNodeUp(TreeElement currentItem, bool checkThis)
        {
            var children = InnerGetNextFilterSuitableTreeNodeDown(currentItem, checkThis);
            if (children != null)
                return children;
            var parent = currentItem.Parent;
            while (parent != null)
            {
                var parentChildren = parent.Children;
                var index = parentChildren.IndexOf(currentItem);
                index++;
                if (index >= parentChildren.Count)
                {
                    currentItem = parent;
                    parent = parent.Parent;
                }
                else
                {
                    currentItem = parentChildren[index];
                    children = InnerGetNextFilterSuitableTreeNodeDown(currentItem, true);
                    if (children != null) return children;
                }
            }

            return null;
        }

        /// <summary>
        /// Возвращает TreeElement, который проходит по фильтру и следует далее(вниз ивверх) от переданного элемента.
        /// </summary>
        /// <param name="startTreeElement">Элемент дерева представления, от котоого выполняется поиск</param>
        /// <param name="checkThis">Нужно ли проверить сам объект представления</param>
        public TreeElement GetNextFilterSuitableTreeNode(TreeElement startTreeElement, bool checkThis = false)
        {
            // When the options equal Default, or there is no start element, null is returned
            // without searching.
            if (TreeFilterOptions == TreeFilterOptions.Default || startTreeElement == null)
            {
                return null;
            }
            return InnerGetNextFilterSuitableTreeNodeUp(startTreeElement, checkThis);
        }

        /// <summary>
        /// Возвращает TreeElement, который проходит по фильтру и находится перед(вниз и вверх) переданным элементом
        /// </summary>
        /// <param name="startTreeElement">Элемент дерева представления, от котоого выполняется поиск</param>
        public TreeElement GetPreviousFilterSuitableTreeNode(TreeElement startTreeElement)
        {
            // Walks in reverse pre-order: the previous sibling's deepest last descendant comes
            // first, then the parent. A non-matching descendant restarts the walk from itself, so
            // earlier siblings and enclosing parents are tried next. The tree's root node is never
            // returned, and a null start is not checked here.
            var currentChild = startTreeElement;
            var parent = startTreeElement.Parent;
            while (parent != null)
            {
                var parentChildren = parent.Children;
                var index = parentChildren.IndexOf(currentChild);
                if (index > 0)
                {
                    var prevItem = parentChildren[index - 1];
                    while (prevItem.Children.Count > 0)
                    {
                        prevItem = prevItem.Children.Last();
                    }

                    if (!ItemIsFilterSuitable(prevItem.NodeObject))
                        return GetPreviousFilterSuitableTreeNode(prevItem);

                    return prevItem;
                }
                // Reached only when currentChild is the first child, so the parent is the node
                // just before it.
                if (!ReferenceEquals(parent, _tree.RootNode) && ItemIsFilterSuitable(parent.NodeObject))
                {
                    return parent;
                }

                currentChild = parent;
                parent = currentChild.Parent;
            }
            return null;
        }
    }
}
