/*
 * Abstract base for changes to one member of an object. It adds the member's short index and an
 * optional member object; the short constructor leaves both Member and TargetObj null.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Tools.Extensions;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public abstract class MemberChangerData : BaseChangerData
    {
        public readonly short Index;
        public readonly object Member;

        protected MemberChangerData(CoreObjectIdentifier target, short index, object member, object targetObj) : base(target, targetObj)
        {
            Index = index;
            Member = member;
        }

        protected MemberChangerData(CoreObjectIdentifier target, short index) : base(target, null)
        {
            Index = index;
        }

    }
}
