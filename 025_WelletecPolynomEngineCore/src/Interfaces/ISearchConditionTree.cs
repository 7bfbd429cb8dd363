/*
 * Builds conditions under a Root condition. Each Add takes a member or its name, a comparison, a
 * value, and the logical operator that links the new condition.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ISearchConditionTree
  {
    ISearchCondition Root { get; }

    ISearchCondition Add(string attributeName, ComparisonMethod compMethod, object value, LogicalOperator logicalOperator);

    ISearchCondition Add(IRunTimeClassifierMember member, ComparisonMethod compMethod, object value,
      LogicalOperator logicalOperator);
  }
}
