using System;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Interfaces.Private;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    /// <summary>
    /// Обертка для объекта <see cref="ICoreObjectMember"/>, чтобы при создании каждого нового объекта просто бежать по ValueList,
    /// а не проверять в нем каждый член: если он не null - то проставлять связи.
    /// </summary>
    internal class CoreObjectMemberKeeper : SoftReference<ICoreObjectMember>, ICoreObjectMemberKeeper
    {
        /// <summary>
        /// The member is kept strongly for timeSpan and after that may be released.
        /// </summary>
        public CoreObjectMemberKeeper(ICoreObjectMember obj, TimeSpan timeSpan)
            : base(obj, timeSpan)
        {
        }
        /// <summary>
        /// Uses the base class default retention for the member.
        /// </summary>
        public CoreObjectMemberKeeper(ICoreObjectMember obj)
            : base(obj)
        {

        }
    }
}
