namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    /// <summary>
    /// Обертка и владелец данных типа <see cref="IPersistentPublisherData"/>
    /// </summary>
    public interface IPersistentPublisher : IModelObject
    {
        /// <summary>
        /// Данные этого объекта
        /// </summary>
        IPersistentPublisherData Data { get; }
        /// <summary>
        /// Перситентные слушатели...
        /// </summary>
        IModelCollection<IPersistentSubscriber> PersistentSubscribers { get; }
        /// <summary>
        /// Части персистентных подписок
        /// </summary>
        IModelCollection<IPersistentSubscription> PersistentSubscriptionData { get; }
        /// <summary>
        /// Создание перситентной подписки
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        IPersistentSubscription EnsureRolePersistentSubscribers(IPersistentSubscriber obj);
        /// <summary>
        /// Получение подписки
        /// </summary>
        /// <param name="obj">Подписок</param>
        IPersistentSubscription GetRolePersistentSubscribers(IPersistentSubscriber obj);
        /// <summary>
        /// Удаление подписки
        /// </summary>
        /// <param name="obj">Подписок</param>
        bool RemoveRolePersistentSubscribers(IPersistentSubscriber obj);
    }

    /// <summary>
    /// Класс-поведение, позволяющий описывать постоянные подписки и события 
    /// </summary>
    public interface IPersistentPublisherBehavior
    {
        /// <summary>
        /// Создать постоянную подписку
        /// </summary>
        /// <param name="subscriber">Подписчик</param>
        void PersistentSubscribe(IPersistentSubscriber subscriber);
        /// <summary>
        /// Удалить постоянную подписку
        /// </summary>
        /// <param name="subscriber">Подписчик</param>
        void PersistentUnsubscribe(IPersistentSubscriber subscriber);
        /// <summary>
        /// Оповещает всех постоянных подписчиков о событии
        /// </summary>
        /// <param name="args">Данные о событии</param>
        void RaisePersistentEvent(IPersistentEventArgs args);
    }
}
