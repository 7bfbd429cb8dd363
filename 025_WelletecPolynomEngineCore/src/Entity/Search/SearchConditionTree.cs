/*
 * Builds a search expression for a search query one condition at a time. Each public Add makes a
 * leaf SearchCondition, and the private Add folds it into Root. The leaf is returned rather than
 * the new root, so the caller can still set IgnoreCase or ParameterName on it. Conditions group
 * strictly left to right, with no operator precedence.
 */
using System;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Resources;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    /// <summary>
    /// Дерево условий поиска.
    /// </summary>
    internal class SearchConditionTree : ISearchConditionTree
    {
        /// <summary>
        /// Supplies the Classifier that resolves attribute names to members.
        /// </summary>
        private readonly SearchQuery _searchQuery;

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="searchQuery">запрос поиска</param>
        public SearchConditionTree(SearchQuery searchQuery)
        {
            _searchQuery = searchQuery;
        }
        
        /// <inheritdoc />
        public ISearchCondition Root { get; private set; }
        
        /// <summary>
        /// Дополнить дерево заданным набором значений поиска.
        /// </summary>
        /// <param name="condition">новое условие поиска</param>
        /// <param name="logicalOperator">оператор сравнения</param>
        private void Add(ISearchCondition condition, LogicalOperator logicalOperator)
        {
            // The first condition becomes Root as is and its operator goes unused. Each later
            // condition wraps the whole tree so far, so a, then b with Or, then c with And gives
            // ((a Or b) And c).
            Root = Root != null ? new BinarySearchCondition(Root, logicalOperator, condition) : condition;
        }

        /// <inheritdoc />
        public ISearchCondition Add(string attributeName, ComparisonMethod compMethod, object value,
            LogicalOperator logicalOperator)
        {
            // A name that the Classifier indexer maps to null throws ArgumentException before
            // anything is added to the tree.
            var condition =
                new SearchCondition(
                    _searchQuery.Classifier[attributeName] ??
                    throw new ArgumentException(string.Format(ErrorStrings.PropertyNotFound, attributeName,
                        _searchQuery.Classifier)), compMethod, value);
            Add(condition, logicalOperator);
            return condition;
        }

        /// <inheritdoc />
        public ISearchCondition Add(IRunTimeClassifierMember member, ComparisonMethod compMethod, object value,
            LogicalOperator logicalOperator)
        {
            var condition = new SearchCondition(member, compMethod, value);
            Add(condition, logicalOperator);
            return condition;
        }
    }
}
