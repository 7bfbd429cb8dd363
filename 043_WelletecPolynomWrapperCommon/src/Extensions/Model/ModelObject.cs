using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model
{
    /// <summary>
    /// Base of the model wrappers: wraps one stored object (Data), listens to its member changes and
    /// passes them on as property changes of the wrapper.
    /// </summary>
    public abstract class ModelObject : IModelObject
    {
        private static readonly SubscriptionInfo DataSubscriptionInfo = new(SubscriptionPriority.High);
        private static readonly SubscriptionInfo DependencySubscriptionInfo = new(SubscriptionPriority.High, nameof(SubscribeTo));
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IModelRegistry, IMembersFactory> MembersFactories = new();

        private readonly IModelRegistry _registry;
        private IMembersFactory _membersFactory;

        protected ModelObject(ICoreObject data, ISubscriptionsManager subscriptionsManager, IModelRegistry registry)
        {
            Data = data;
            SubscriptionsManager = subscriptionsManager;
            _registry = registry;
            EventProcessing = EventProcessingHandler;
            // Weak: the stored object must not keep its wrapper alive.
            this.SubscribeTo(data, DataSubscriptionInfo, SubscriptionMode.Weak);
        }

        public ICoreObject Data { get; }

        public ISubscriptionsManager SubscriptionsManager { get; }

        protected IMembersFactory MembersFactory => _membersFactory ??= CreateMembersFactory();

        public CoreObjectIdentifier Identifier => Data.Identifier;

        public short TypeId => Data.TypeId;

        public int ObjectId => Data.ObjectId;

        public ObjectState ObjectState => Data.State;

        public bool IsJustCreated => Data.IsCreating || Data.IsCreated;

        public CoreObjectStorageType StorageType => Data.StorageType;

        public virtual bool WriteAccess => Data.AccessWrite;

        public bool IsAlive => Data.IsValid && !Data.InDeletedState;

        public EventProcessing EventProcessing { get; }

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        public bool CanEmit { get; set; } = true;

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public void EmitEvent(Event anEvent)
        {
            if (CanEmit)
            {
                SubscriptionsManager.EmitEvent(this, anEvent);
            }
        }

        /// <summary>
        /// Listens to another publisher (a record or model object this one depends on). A member change
        /// of such a record reaches ProcessMemberChangedEvent as one of Data does.
        /// </summary>
        protected void SubscribeTo(IPublisher publisher) => this.SubscribeTo(publisher, DependencySubscriptionInfo);

        protected void UnsubscribeFrom(IPublisher publisher) => SubscriptionsManager.RemoveSubscriptions(this, publisher);

        protected void OnPropertyChanged(string propertyName) => EmitEvent(new PropertyChangedEvent(propertyName));

        public virtual void SignAllDerived()
        {
        }

        /// <summary>
        /// A member of Data has changed; derived wrappers raise the matching property change.
        /// </summary>
        protected virtual void ProcessMemberChangedEvent(string memberName)
        {
        }

        protected virtual void EventProcessingHandlerOverride(IPublisher publisher, ISubscriber subscriber, Event @event)
        {
        }

        private void EventProcessingHandler(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            if (ReferenceEquals(publisher, Data))
            {
                switch (@event)
                {
                    case MemberEvent memberEvent when memberEvent.Member != null:
                        ProcessMemberChangedEvent(memberEvent.Member.Name);
                        break;
                    case StateChangedEvent:
                        OnPropertyChanged(nameof(IsAlive));
                        break;
                }
            }
            else if (@event is MemberEvent { Member: not null } dependencyEvent && Equals(info, DependencySubscriptionInfo))
            {
                ProcessMemberChangedEvent(dependencyEvent.Member.Name);
            }

            EventProcessingHandlerOverride(publisher, subscriber, @event);
        }

        private IMembersFactory CreateMembersFactory()
        {
            if (_registry is ICommonModelRegistry commonModelRegistry)
            {
                return commonModelRegistry.MembersFactory;
            }

            // One factory per registry, shared by all its wrappers.
            return MembersFactories.GetValue(_registry, registry =>
            {
                var membersFactory = new MembersFactory(SubscriptionsManager);
                membersFactory.Init(registry);
                return membersFactory;
            });
        }

        /// <summary>
        /// An empty collection for members the object never fills.
        /// </summary>
        protected IModelCollection<T> GetEmptyCollection<T>() => new ModelCollection<T>(SubscriptionsManager);

        public override string ToString() => $"{GetType().Name}({Identifier})";
    }
}
