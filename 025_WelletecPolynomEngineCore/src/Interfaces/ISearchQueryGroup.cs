/*
 * Query made of a left query and a right query combined by a select type with a UnionAll flag; the
 * group is itself a search query.
 */
using Welletec.Polynom.Engine.Orm.Enums;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ISearchQueryGroup : ISearchQuery
  {
    SelectGroupType SelectType { get; }

    ISearchQuery LeftSearchQuery { get; }

    ISearchQuery RightSearchQuery { get; }

    bool UnionAll { get; }
  }
}
