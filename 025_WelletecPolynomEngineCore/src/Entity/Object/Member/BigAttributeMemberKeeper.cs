using System;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    /// <summary>
    /// Удерживает атрибут с большим значением в кеше в течение времени CoreObjectMember.DefaultCacheTimeSpan.
    /// </summary>
    internal class BigAttributeMemberKeeper : SoftReference<IAttributeMember, object>
    {
        /// <summary>
        /// The entry is kept for CoreObjectMember.DefaultCacheTimeSpan, which is half of the owning
        /// object's cache lifetime.
        /// </summary>
        public BigAttributeMemberKeeper(IAttributeMember attributeMember)
            : base(null, null, attributeMember, CoreObjectMember.DefaultCacheTimeSpan)
        {
        }
    }
}
