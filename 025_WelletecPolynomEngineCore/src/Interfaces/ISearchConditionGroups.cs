/*
 * Child condition collections of one owner. Add takes no arguments and returns the new collection.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ISearchConditionGroups : IEnumerable<ISearchConditionCollection>
  {
    ISearchConditionCollection Owner { get; }

    int Count { get; }

    ISearchConditionCollection Add();

    void Clear();
  }
}
