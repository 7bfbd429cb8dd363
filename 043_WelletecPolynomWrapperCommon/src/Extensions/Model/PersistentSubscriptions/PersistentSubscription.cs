/*
 * Model object over persistent subscription data that links one publisher to one subscriber. Each
 * link property reads the stored core reference and turns it into a model object through the
 * registry's factory, and each setter stores the given object's Data back. After the base
 * handling, member-change events for these two links are re-raised as PropertyChanged under the
 * same names.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions
{
    public class PersistentSubscription : ModelObject, IPersistentSubscription
    {
        private readonly ICommonModelRegistry _registry;
        
        public PersistentSubscription(IPersistentSubscriptionData data, ICommonModelRegistry registry, ISubscriptionsManager subscriptionsManager) 
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
        }

        public new IPersistentSubscriptionData Data => (IPersistentSubscriptionData)base.Data;
        /// <summary>
        /// Each read builds the model object through the factory again. A setter reads value.Data
        /// without a check, so assigning null throws.
        /// </summary>
        public IPersistentPublisher PersistentPublishers
        {
            get => (IPersistentPublisher)_registry.ModelObjectsFactory.Create(Data.PersistentPublishers);
            set => Data.PersistentPublishers = value.Data;
        }
        
        public IPersistentSubscriber PersistentSubscribers
        {
            get => (IPersistentSubscriber)_registry.ModelObjectsFactory.Create(Data.PersistentSubscribers);
            set => Data.PersistentSubscribers = value.Data;
        }

        /// <summary>
        /// Deletes the underlying data through ICoreObject.PrivateDelete, so Data must also be an
        /// ICoreObject or the cast throws.
        /// </summary>
        public void Delete()
        {
            ((ICoreObject)Data).PrivateDelete();
        }

        /// <summary>
        /// The base handling runs first for every member. Only the two link members then raise
        /// PropertyChanged, and any other member gets the base handling alone.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(PersistentPublishers):
                    OnPropertyChanged(nameof(PersistentPublishers));
                    break;
                case nameof(PersistentSubscribers):
                    OnPropertyChanged(nameof(PersistentSubscribers));
                    break;
            }
        }
    }
}
