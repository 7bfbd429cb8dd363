/*
 * Enumerable, counted list of the conditions of one join, indexed by position.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IJoinConditionCollection : IEnumerable<IJoinCondition>
  {
    IJoin Owner { get; }

    int Count { get; }

    /// <summary>
    /// This overload has no key member argument, which can be supplied later through the
    /// condition's settable KeyMember.
    /// </summary>
    IJoinCondition Add(IRunTimeClassifierMember joinedMember, ComparisonMethod comparisionMethod);

    IJoinCondition Add(IRunTimeClassifierMember joinedMember, ComparisonMethod comparisionMethod, IRunTimeClassifierMember member);

    IJoinCondition this[int index] { get; }
  }
}
