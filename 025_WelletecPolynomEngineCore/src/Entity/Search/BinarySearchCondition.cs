using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    /// <summary>
    /// Условие поиска в виде бинарного выражения, где в качестве левого и правого операндов
    /// могут использоваться другие условия поиска.
    /// </summary>
    internal class BinarySearchCondition : IBinarySearchCondition
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="leftCondition">левое условие</param>
        /// <param name="logicalOperator">логический оператор сравнения</param>
        /// <param name="rightCondition">правое условие</param>
        public BinarySearchCondition(ISearchCondition leftCondition, LogicalOperator logicalOperator,
            ISearchCondition rightCondition)
        {
            // Operands are themselves conditions, so nesting forms a tree. Leaf-only members
            // return null or defaults here.
            LeftCondition = leftCondition;
            Operator = logicalOperator;
            RightCondition = rightCondition;
        }

        /// <inheritdoc />
        public ISearchCondition LeftCondition { get; }

        /// <inheritdoc />
        public LogicalOperator Operator { get; }

        /// <inheritdoc />
        public ISearchCondition RightCondition { get; }

        /// <inheritdoc />
        public IRunTimeClassifierMember LeftAttribute => null;

        /// <inheritdoc />
        public ComparisonMethod ComparisonMethod { get; }

        /// <inheritdoc />
        public bool IgnoreCase { get; set; }

        /// <inheritdoc />
        public string ParameterName { get; set; }

        /// <inheritdoc />
        public object Value => null;
    }
}
