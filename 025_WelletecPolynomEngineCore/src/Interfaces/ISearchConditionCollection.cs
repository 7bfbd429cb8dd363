/*
 * Nestable list of conditions with a parent, child groups of further condition collections, and a
 * settable UnionOperator. Conditions are added by runtime member or by attribute name, with or
 * without a value, or as an existing condition. They are removed by item or by index, or cleared
 * all at once.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ISearchConditionCollection : IEnumerable<ISearchCondition>
  {
    ISearchCondition this[int index] { get; }

    ISearchConditionCollection Parent { get; }

    ISearchConditionGroups Groups { get; }

    LogicalOperator UnionOperator { get; set; }

    int Count { get; }

    ISearchCondition Add(IRunTimeClassifierMember member, ComparisonMethod compMethod, object value);

    ISearchCondition Add(IRunTimeClassifierMember member, ComparisonMethod compMethod);

    ISearchCondition Add(string attributeName, ComparisonMethod compMethod, object value);

    ISearchCondition Add(string attributeName, ComparisonMethod compMethod);

    void Add(ISearchCondition cnd);

    void Remove(ISearchCondition cnd);

    void RemoveAt(int index);

    void Clear();
  }
}
