using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Подписка</summary>
    public interface IPersistentSubscriptionData : ICoreObject
    {
        #region Properties

        /// <summary>Паблишер в подписке</summary>
        IPersistentPublisherData PersistentPublishers { get; set; }

        /// <summary>Субскрибер в подписке</summary>
        IPersistentSubscriberData PersistentSubscribers { get; set; }

		#endregion	//Properties
    } //IPersistentSubscriptionData
}
