/*
 * Pairs a publisher with its subscription settings as an immutable value that can serve as a
 * hash-set key; two values are equal only when their settings are equal and they hold the very
 * same publisher instance, and the hash is computed once at construction.
 */
using System;

namespace Welletec.Polynom.Common.Subscriptions
{
    internal readonly struct PublisherInfo : IEquatable<PublisherInfo>
    {
        private readonly int _hash;
        public readonly SubscriptionInfo Info;
        public readonly IPublisher Publisher;

        public PublisherInfo(IPublisher publisher, SubscriptionInfo info)
        {
            Info = info;
            Publisher = publisher;
            // The hash is cached here, so a null publisher throws at construction; for example,
            // hashes 2 and 5 give 37*2+5 = 79.
            _hash = 37 * publisher.GetHashCode() + info.GetHashCode();
        }

        public SubscriptionPriority Priority => Info.Priority;

        #region Члены, способствующие сравнению	

        public override int GetHashCode() { return _hash; }

        public bool Equals(PublisherInfo other) { return Info.Equals(other.Info) && ReferenceEquals(Publisher, other.Publisher); }

        public override string ToString() { return $"{Publisher} {Info}"; }

        #region Переопределение операторов равенства
       
        public override bool Equals(object obj) { return obj is PublisherInfo c && Equals(c); }
	
        #endregion Переопределение операторов равенства

        #endregion Члены, способствующие сравнению
    }
}
