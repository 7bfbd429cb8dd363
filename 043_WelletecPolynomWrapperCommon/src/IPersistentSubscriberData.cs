using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common
{
    /// <summary>Persistent субскрибер</summary>
    public interface IPersistentSubscriberData : ICoreObject
    {
        #region Methods

        /// <summary>Получить роль PersistentPublishers</summary>
        IPersistentSubscriptionData EnsureRolePersistentPublishers(IPersistentPublisherData obj);

        /// <summary>Получить роль PersistentPublishers</summary>
        IPersistentSubscriptionData GetRolePersistentPublishers(IPersistentPublisherData obj);

        /// <summary>Удалить роль PersistentPublishers</summary>
        bool RemoveRolePersistentPublishers(IPersistentPublisherData obj);

		#endregion	//Methods
        #region Properties

        /// <summary>Паблишеры</summary>
        ICoreObjectWrapperCollection<IPersistentPublisherData> PersistentPublishers { get; }

        /// <summary>Идентификаторы персистентных объектов, чьи атрибуты подключены к подчиненному объекту класса PersistentSubscriber</summary>
        ICoreObjectWrapperCollection<IPersistentSubscriptionData> PersistentSubscriptionData { get; }

		#endregion	//Properties
    } //IPersistentSubscriberData
}
