namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    /// <summary>
    ///  Обертка и владелец данных типа <see cref="IPersistentSubscriptionData"/> и <see cref="IPersistentSubscriptionStructureData"/>
    /// </summary>
    public interface IPersistentSubscription : IModelObject, IDeleteable
    {
        /// <summary>
        /// Данные этого объекта
        /// </summary>
        IPersistentSubscriptionData Data { get; }
        /// <summary>
        /// Перситентные издатели...
        /// </summary>
        IPersistentPublisher PersistentPublishers { get; set; }
        /// <summary>
        /// Персистентные подписчики
        /// </summary>
        IPersistentSubscriber PersistentSubscribers { get; set; }

    }
}
