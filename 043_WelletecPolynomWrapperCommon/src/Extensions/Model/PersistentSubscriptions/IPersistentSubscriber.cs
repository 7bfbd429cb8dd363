namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    /// <summary>
    /// Receives events from publishers through persistent subscriptions that are stored as model
    /// objects.
    /// </summary>
    public interface IPersistentSubscriber : IModelObject
    {
        /// <summary>
        /// Данные об постоянном подписчике
        /// </summary>
        IPersistentSubscriberData Data { get; }
        /// <summary>
        /// Обработчик события
        /// </summary>
        /// <param name="publisher">Издатель постоянного события</param>
        /// <param name="args">Событие</param>
        void ProcessPersistentEvent(IPersistentPublisher publisher, IPersistentEventArgs args);
    }
}
