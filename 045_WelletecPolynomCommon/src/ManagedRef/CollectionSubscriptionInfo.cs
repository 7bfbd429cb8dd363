namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    ///   Класс используется как параметр делегата NotifyCollectionSubscriptionHandler
    /// </summary>
    public enum CollectionSubscriptionInfo
    {
        /// <summary>
        /// Subscribe is zero, so a default value means Subscribe.
        /// </summary>
        Subscribe = 0x00,
        Unsubscribe = 0x01,
    }

    /// <summary>
    ///   Делегат, используемый для оповещения других объектов о подписке на уведомления об изменении провайдера коллекций
    /// </summary>
    public delegate void NotifyCollectionSubscriptionHandler(object sender, NotifyCollectionSubscriptionEventArgs e);
}
