using System;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Engine.Core.Entity.Subscriptions
{
    /// <summary>
    /// Класс оболочки для подписчика/издателя событий члена объекта.
    /// </summary>
    public readonly struct MemberProxyStruct : IEquatable<MemberProxyStruct>
    {
        private readonly object _publisher;        
        public readonly string PropertyName;
        private readonly int _hashCode;

        /// <summary>
        /// Удерживаемый объект. 
        /// </summary>
        public IPublisher RealPublisher =>
            _publisher is WeakReference<IPublisher> weakRef ? weakRef.TryGetTarget(out var p) ? p : null
            : (IPublisher) _publisher;

        /// <summary>
        /// Конструктор класса без указания имен членов.
        /// </summary>
        /// <param name="publisher">Объект подписчик/издатель.</param>
        /// <param name="mode">Режим подписки.</param>
        public MemberProxyStruct(IPublisher publisher, SubscriptionMode mode)
        {
            // A mode other than the default holds the publisher weakly, so the publisher can be
            // collected and RealPublisher then becomes null.
            _publisher = mode != default(SubscriptionMode) ? new WeakReference<IPublisher>(publisher) : publisher;
            PropertyName = null;
            // The hash is taken once from the live publisher, so it stays stable after a weak
            // target dies.
            _hashCode = publisher.GetHashCode();
        }

        /// <summary>
        /// Конструктор класса с указанием имен членов.
        /// </summary>
        /// <param name="publisher">Подписчик/публикатор.</param>
        /// <param name="memberName">Имя [отслеживаемого] члена.</param>
        /// <param name="mode">Режим подписки.</param>
        public MemberProxyStruct(IPublisher publisher, string memberName, SubscriptionMode mode)
        {
            _publisher = mode != default(SubscriptionMode) ? new WeakReference<IPublisher>(publisher) : publisher;
            PropertyName = memberName;
            // memberName must not be null, or GetHashCode throws here.
            _hashCode = System.HashCode.Combine(publisher.GetHashCode(), PropertyName.GetHashCode());
        }
        
        /// <summary>
        /// After both weak targets have died, two proxies with the same name compare equal because
        /// null equals null. Their cached hashes can still differ.
        /// </summary>
        public bool Equals(MemberProxyStruct other) =>
            Equals(RealPublisher, other.RealPublisher) && PropertyName == other.PropertyName;
        
        public override int GetHashCode() => _hashCode;
    }
}
