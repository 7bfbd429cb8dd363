/*
 * Disposable, enumerable set of joins owned by one query. Add accepts a classifier or a CLR Type
 * and returns the new join.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IJoinCollection : IDisposable, IEnumerable<IJoin>
  {
    ISearchQuery Owner { get; }

    IJoin Add(IRunTimeClassifier classifier);

    IJoin Add(Type type);

    IJoin this[int index] { get; }
  }
}
