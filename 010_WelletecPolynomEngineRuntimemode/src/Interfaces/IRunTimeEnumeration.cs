/*
 * Extends a classifier into an enumeration with an ordered item list and an AreFlags indicator.
 */
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeEnumeration : IRunTimeClassifier
  {
    bool AreFlags { get; }
    IReadOnlyList<IRunTimeEnumerationItem> Items { get; }
  }
}
