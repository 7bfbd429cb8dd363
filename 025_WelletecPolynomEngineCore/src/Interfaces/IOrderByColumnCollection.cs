/*
 * Disposable list of ordering columns owned by one query. Columns are added either by runtime
 * member or by member name.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface IOrderByColumnCollection : IDisposable, IEnumerable<IOrderByColumn>
  {
    ISearchQuery Owner { get; }

    IOrderByColumn Add(IRunTimeClassifierMember classifierMember);

    IOrderByColumn Add(string memberName);

    IOrderByColumn this[int index] { get; }
  }
}
