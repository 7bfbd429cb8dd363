using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Persistent паблишер</summary>
    public interface IPersistentPublisherData : ICoreObject
    {
        #region Methods

        /// <summary>Получить роль PersistentSubscribers</summary>
        IPersistentSubscriptionData EnsureRolePersistentSubscribers(IPersistentSubscriberData obj);

        /// <summary>Получить роль PersistentSubscribers</summary>
        IPersistentSubscriptionData GetRolePersistentSubscribers(IPersistentSubscriberData obj);

        /// <summary>Удалить роль PersistentSubscribers</summary>
        bool RemoveRolePersistentSubscribers(IPersistentSubscriberData obj);

		#endregion	//Methods
        #region Properties

        /// <summary>Подписчики</summary>
        ICoreObjectWrapperCollection<IPersistentSubscriberData> PersistentSubscribers { get; }

        /// <summary>Подписки</summary>
        ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData { get; }

		#endregion	//Properties
    } //IPersistentPublisherData
}
