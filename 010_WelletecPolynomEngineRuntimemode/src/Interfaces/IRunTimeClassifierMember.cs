/*
 * Declares what every classifier member shares: its owning classifier, a 16-bit Index, persistence
 * and derivation flags, storage index settings and a settable reflection PropertyInfo.
 */
using System.Reflection;

namespace Welletec.Polynom.Engine.Runtimemodel.Interfaces
{
  public interface IRunTimeClassifierMember : IRunTimeElement
  {
    new IRunTimeClassifier Owner { get; }
    short Index { get; }

    bool IsPersistent { get; }
    bool IsDerived { get; }
    string PersistentName { get; }
    bool PersistentIsIndexed { get; }
    bool PersistentIsUnique { get; }
    int PersistentIndexGroup { get; }
    int PersistentIndexGroupPosition { get; }

    PropertyInfo PropertyInfo { get; set; }
  }
}
