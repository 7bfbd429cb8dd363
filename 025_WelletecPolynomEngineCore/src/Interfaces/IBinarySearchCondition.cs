/*
 * Search condition joining a left and a right condition with one logical operator; either side may
 * itself be binary.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using Welletec.Polynom.Engine.Common.Search;

    public interface IBinarySearchCondition : ISearchCondition
    {
        ISearchCondition LeftCondition { get; }
        LogicalOperator Operator { get; }
        ISearchCondition RightCondition { get; }
    }
}
