using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search
{
    /// <summary>
    /// Простое логическое выражение поиска.
    /// </summary>
    internal class SearchCondition : ISearchCondition
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="leftMember">левый операнд</param>
        /// <param name="comparisionMethod">метод сравнения</param>
        /// <param name="value">правый операнд</param>
        public SearchCondition(IRunTimeClassifierMember leftMember, ComparisonMethod comparisionMethod,
            object value)
        {
            // Value may be null. The two-argument constructor always leaves it null.
            LeftAttribute = leftMember;
            ComparisonMethod = comparisionMethod;
            Value = value;
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="leftMember">левый операнд</param>
        /// <param name="comparisionMethod">метод сравнения</param>
        public SearchCondition(IRunTimeClassifierMember leftMember, ComparisonMethod comparisionMethod)
        {
            // Value stays null. This is for comparison methods that take no operand.
            LeftAttribute = leftMember;
            ComparisonMethod = comparisionMethod;
        }

        /// <inheritdoc />
        public IRunTimeClassifierMember LeftAttribute { get; }

        /// <inheritdoc />
        public ComparisonMethod ComparisonMethod { get; }

        /// <inheritdoc />
        public bool IgnoreCase { get; set; }
        
        /// <inheritdoc />
        public string ParameterName { get; set; }

        /// <inheritdoc />
        public object Value { get; }
    }
}
