using System;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Interfaces.Private;


namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    /// <summary>
    /// Обертка для объекта <see cref="ICoreObjectMember"/>, чтобы при создании каждого нового объекта просто бежать по ValueList,
    /// а не проверять в нем каждый член: если он не null - то проставлять связи.
    /// Перед уничтожением - она пишет данные в холдер.
    /// </summary>
    internal class CoreObjectMemberKeeperWithData : SoftReferenceWithData<ICoreObjectMember, IManyEndCollection>, ICoreObjectMemberKeeper
    {
        /// <summary>
        /// The holder is held weakly so this keeper does not keep it alive; data is written to it
        /// before the member is released.
        /// </summary>
        public CoreObjectMemberKeeperWithData(WeakReference<ISoftReferenceHolder> holder, IManyEndCollection data, ICoreObjectMember member, TimeSpan timeSpan) :
            base(holder, data, member, timeSpan)
        {
        }
    }
}
