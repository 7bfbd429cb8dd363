/*
 * Describes an index on a classifier: the ordered list of members it covers, plus primary, unique,
 * custom and clustered flags.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeIndex : IRunTimeIdentificable
  {
    IRunTimeClassifier Classifier { get; }
    IReadOnlyList<IRunTimeClassifierMember> Members { get; }
    bool IsPrimary { get; }
    bool IsUnique { get; }
    bool IsCustom { get; }
    bool IsClustered { get; }
  }
}
