using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Common
{
    public partial class TreePaginationHelper<T, TOptions, TEnumerator>
    {
        /// <summary>
        /// Применить к дереву фильтр: пустая строка снимает фильтр; новое дерево (<paramref name="isCheck"/>)
        /// или другие строка и режим фильтруют заново.
        /// </summary>
        private void ApplyTreeFilters(string filterString, TreeFilterOptions filterOptions, bool isCheck)
        {
            if (_tree is null)
                return;

            if (string.IsNullOrEmpty(filterString))
            {
                if (_tree.IsFiltered)
                    _tree.ClearFilter();
                return;
            }

            if (isCheck || !_tree.IsFiltered || filterString != _tree.FilterString || filterOptions != _tree.FilterOptions)
                _tree.Filter(filterString, filterOptions);
        }

        /// <summary>
        /// Узел дерева для объекта (корень, если объект не задан); объект, встречающийся в дереве
        /// несколько раз, ищется под <paramref name="parentNode"/>. Нет узла - null.
        /// </summary>
        private ITreeNode GetCurrentNode(ISession session, IdentifiableObject nodeObject, IdentifiableObject parentNode)
        {
            _nodeObject = nodeObject;

            if (_tree is null)
                return null;

            if (nodeObject is null || nodeObject.ObjectId == 0)
                return _tree.RootNode;

            var apiObject = session.Objects.Get(nodeObject.ObjectId.CreateIdentifier(nodeObject.TypeId));
            if (apiObject is ITreeNode treeNode)
                return treeNode;

            var nodes = _tree.FindNodeRecursive(apiObject) ?? new List<ITreeNode>();
            if (parentNode is not null && parentNode.ObjectId != 0)
                return nodes.FirstOrDefault(node => HasAncestor(node, parentNode));

            return nodes.FirstOrDefault();
        }

        private static bool HasAncestor(ITreeNode node, IdentifiableObject ancestor)
        {
            // The node given as the parent is itself among the nodes under it.
            for (var parent = node; parent is not null; parent = parent.Parent)
            {
                var parentObject = parent.NodeObject;
                if (parentObject is not null && parentObject.ObjectId == ancestor.ObjectId && (int)parentObject.ObjectType == (int)ancestor.TypeId)
                    return true;
            }

            return false;
        }
    }
}
