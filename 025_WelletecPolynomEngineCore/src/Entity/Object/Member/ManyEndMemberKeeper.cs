/*
 * Holds a many-end member through a soft reference for CoreObjectMember.DefaultCacheTimeSpan,
 * which is half of CoreObject.DefaultCacheTimeSpan.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Interfaces.Private;

namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    /// <summary>
    /// Удерживает коллекцию ассоциаций в кеше в течение времени CoreObjectMember.DefaultCacheTimeSpan.
    /// </summary>
    internal class ManyEndMemberKeeper : SoftReference<IManyEndMember, object>
    {
        public ManyEndMemberKeeper(IManyEndMember manyEndMember)
            : base(null, null, manyEndMember, CoreObjectMember.DefaultCacheTimeSpan)
        {
        }

        /// <summary>
        /// Factory that wraps the constructor; each call creates a new keeper instance.
        /// </summary>
        public static ManyEndMemberKeeper CreateMemberKeeper(IManyEndMember manyEndMember)
        {
            return new ManyEndMemberKeeper(manyEndMember);
        }
    }
}
