/*
 * Common member of a core object: its owner, data key and runtime type info, and a modified flag.
 * A fetch flag can be reset or marked fetched. Its Right can be set directly or obtained from a
 * CalculateRight argument together with an object.
 */
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Object.Member;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface ICoreObjectMember
  {
    ICoreObject Owner { get; }

    DataObjectMemberKey MemberKey { get; }

    IRunTimeClassifierMember TypeInfo { get; }

    bool IsModified { get; }

    Right Right { get; }

    void NeedCalculateRight();

    bool NeedFetch { get; }

    void ResetNeedFetch();

    void SetFetched();

    void Init();

    bool CalculateRight { get; }

    Right GetRight(CalculateRight calculateRight, ICoreObject objectPrivate);
    
    void SetRight(Right right);
  }
}
