/*
 * Holds an ApiCollection through a managed reference and keeps its identifier, which stays
 * available even after the target is gone. The reference starts from a weak reference. It becomes
 * hard when the collection reports Subscribe and weak again on Unsubscribe, so the reference
 * follows the collection's subscription state. SetTarget swaps in a new weak target, and
 * TryGetTarget reports whether a target is still reachable.
 */
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Common.ManagedRef;
using System;

namespace Welletec.Polynom.Api.Collections
{
    class ManagedApiCollection
    {
        private ManagedReference<ApiCollection> _managedReference;

        public ManagedApiCollection(ApiCollection collection)
        {
            _managedReference = new ManagedReference<ApiCollection>(new WeakReference<ApiCollection>(collection));
            CollectionIdentifier = collection.Identifier;
            collection.SubscriptionChanged += CollectionOnSubscriptionChanged;
        }

        public ApiObjectIdentifier CollectionIdentifier { get; }

        private void CollectionOnSubscriptionChanged(object sender, NotifyCollectionSubscriptionEventArgs e)
        {
            switch (e.SubscriptionInfo)
            {
                case CollectionSubscriptionInfo.Subscribe:
                    _managedReference.MakeHardReference();
                    break;
                case CollectionSubscriptionInfo.Unsubscribe:
                    _managedReference.MakeWeakReference();
                    break;
                default:
                    // Any other CollectionSubscriptionInfo value throws, so a new member of that
                    // enum must get its own case here.
                    throw new ArgumentOutOfRangeException("SubscriptionInfo");
            }
        }

        public void SetTarget(WeakReference<ApiCollection> weakReference)
        {
            _managedReference.SetTarget(weakReference); 
        }

        public bool TryGetTarget(out ApiCollection? obj)
        {
            return _managedReference.TryGetTarget(out obj);
        }
    }
}
