/*
 * Compares the joined member with a key member using a comparison method; KeyMember has a setter
 * and can be replaced after creation.
 */
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IJoinCondition
  {
    IRunTimeClassifierMember JoinedMember { get; }

    ComparisonMethod ComparisionMethod { get; }

    IRunTimeClassifierMember KeyMember { get; set; }
  }
}
