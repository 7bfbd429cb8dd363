/*
 * Wraps a one-end member in a soft reference kept for CoreObjectMember.DefaultCacheTimeSpan.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Interfaces.Private;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member;

class OneEndMemberKeeper : SoftReference<IOneEndMember, object>
{
  public OneEndMemberKeeper(IOneEndMember oneEndMember)
    : base(null, null, oneEndMember, CoreObjectMember.DefaultCacheTimeSpan)
  {
  }

}
