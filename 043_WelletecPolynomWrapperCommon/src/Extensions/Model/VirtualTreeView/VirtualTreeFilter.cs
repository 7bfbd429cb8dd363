/*
 * Base class for tree filtering. It keeps the current filter text and options, reports their
 * changes as property events on the owning tree, and trims each node's children to those that
 * match. Subclasses decide what matches and supply the set of matching items plus their ancestors.
 * RemoveFiltered grows that set as more children are tested, so items already in it skip the test
 * later.
 */
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView
{
    public abstract class VirtualTreeFilter
    {
        private readonly Tree _tree;

        private string _filterString = string.Empty;

        private TreeFilterOptions _treeFilterOptions = TreeFilterOptions.Name;

        /// <summary>
        /// Identifiers of items known to stay visible. A new set replaces it on every clear and on
        /// every new filter, and RemoveFiltered adds to it.
        /// </summary>
        protected ISet<CoreObjectIdentifier> AllFilteredItems = new HashSet<CoreObjectIdentifier>();

        protected VirtualTreeFilter(Tree tree)
        {
            _tree = tree;
        }

        public TreeFilterOptions TreeFilterOptions
        {
            get { return _treeFilterOptions; }
            protected set
            {
                if (_treeFilterOptions == value)
                {
                    return;
                }

                _treeFilterOptions = value;
                _tree.EmitEvent(new PropertyChangedEvent("TreeFilterOptions"));
                RaiseIsFilteredChanged();
            }
        }

        public string FilterString
        {
            get { return _filterString; }
            protected set
            {
                // The comparison runs before null is mapped to empty, so setting null while the
                // string is already empty still raises the change events.
                if (_filterString == value)
                {
                    return;
                }

                _filterString = value ?? string.Empty;
                _tree.EmitEvent(new PropertyChangedEvent("FilterString"));
                RaiseIsFilteredChanged();
            }
        }

        public virtual bool IsFiltered => !string.IsNullOrEmpty(FilterString);

        private void RaiseIsFilteredChanged()
        {
            _tree.EmitEvent(new PropertyChangedEvent("IsFiltered"));
        }

        public void Filter(string filterString, TreeFilterOptions options)
        {
            var oldFilterString = FilterString;
            if (filterString == null)
            {
                filterString = string.Empty;
            }

            // Clearing first raises change events even when the new text equals the old.
            // Refiltering with the same "ab" goes through "" and back again.
            ClearFilterInner();
            FilterString = filterString;
            TreeFilterOptions = options;

            if (IsFiltered)
            {
                AllFilteredItems = GetFilteredItemsWithAllParents();
            }

            // The tree refreshes unless the filter was empty both before and after. Changing only
            // the options while the text stays empty raises property events but no refresh.
            if (string.IsNullOrEmpty(oldFilterString) && string.IsNullOrEmpty(FilterString))
            {
                return;
            }

            _tree.OnFilterChanged();
        }

        protected abstract ISet<CoreObjectIdentifier> GetFilteredItemsWithAllParents();

        public void ClearFilter()
        {
            // Unlike Filter, this always notifies the tree.
            ClearFilterInner();
            _tree.OnFilterChanged();
        }

        protected virtual void ClearFilterInner()
        {
            FilterString = string.Empty;
            TreeFilterOptions = TreeFilterOptions.Name;
            AllFilteredItems = new HashSet<CoreObjectIdentifier>();
        }

        internal List<IIdentificable> GetFinalResultFilteredChildren(TreeElement element, IIdentificable innerObject)
        {
            var result = new List<IIdentificable>();
            _tree.GetChildren(element, innerObject, result);

            if (IsFiltered)
            {
                return RemoveFiltered(result);
            }

            return result;
        }

        /// <summary>
        /// Children already in AllFilteredItems are kept without testing. Other children are tested
        /// once: matches are remembered, and failures go into suitableFilterObject and are dropped.
        /// </summary>
        private List<IIdentificable> RemoveFiltered(List<IIdentificable> result)
        {
            var suitableFilterObject = new HashSet<IIdentificable>();
            foreach (var child in result)
            {
                var childId = CoreObjectIdentifier.Create(child);
                if (AllFilteredItems.Contains(childId))
                {
                    continue;
                }

                if (ItemIsFilterSuitable(child))
                {
                    AllFilteredItems.Add(childId);
                }
                else
                {
                    suitableFilterObject.Add(child);
                }
            }

            // The result is rebuilt through a HashSet, so duplicates collapse and the order
            // follows the set's enumeration, not the tree's list.
            var idCollectionToReturn = new HashSet<IIdentificable>(result);
            idCollectionToReturn.ExceptWith(suitableFilterObject);
            return idCollectionToReturn.ToList();
        }

        public bool CanHaveFilterSuitableChildren(TreeElement treeElement)
        {
            if (!IsFiltered)
            {
                return true;
            }

            // While a filter is active, only an element that already has children counts as able
            // to show matches.
            return treeElement.Children.Any();
        }

        public abstract bool ItemIsFilterSuitable(object item);
    }
}
