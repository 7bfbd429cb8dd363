/*
 * Presents one approval stage over its stored counterpart and adds a read-only switch and reactive
 * members on top. Name is a two-way calculated member: reads come from the stored stage and
 * recalculate when its Name changes. Writes go back through ReverseCalculateName, which refuses
 * them when the stage is read-only. Container builds an accountable security-elements container
 * through the model factory, passing the stored stage's container and the same override flag, so
 * the container is writable exactly when the stage is. Name changes and Delete throw
 * AccessControlException unless the stage was created as overridden.
 */
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <inheritdoc cref="IApprovementStage"/>
    public class ApprovementStage :
        IApprovementStage
    {
        /// <summary>
        /// Negated by IsReadOnly and also handed to every container built for Container.
        /// </summary>
        private readonly bool _isOverriden;
        private readonly ITicketsModelRegistry _registry;
        /// <summary>
        /// Created on first use of NameMember and then kept in a plain reference; Container, by
        /// contrast, asks the factory on every access.
        /// </summary>
        private ICalculatedMember<string> _nameMember;
        private StoreablePublisherRightChangedEventProvider _rightChangedEventProvider;

        /// <summary>
        /// Конструктор
        /// </summary>
        public ApprovementStage(IApprovementStageStored approvementStageStored, bool isOverriden,
            ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
        {
            StoredStage = approvementStageStored;
            _isOverriden = isOverriden;
            _registry = registry;
            // Keyed by the runtime type name, so a subclass gets identifiers under its own name
            // rather than this class's.
            SimpleIdentifier x = _registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId(GetType().Name);
            ObjectId = x.Id;
            TypeId = x.TypeId;
            SubscriptionsManager = subscriptionsManager;
            EventProcessing = new EventProcessing(EventProcessingMethod);
        }


        /// <inheritdoc cref="IApprovementStageStored"/>
        public IApprovementStageStored StoredStage { get; }

        /// <summary>
        /// Фабрика
        /// </summary>
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        #region IApprovementStage

        /// <inheritdoc />
        public IAccountableSecurityElementsContainer Container =>
            MembersFactory.CreateCalculatedMemberWeakObject(this, CalculateSecurityElementsForExecutorsContainer,
                nameof(Container), getPublisherFunc: null).Value;

        /// <summary>
        /// Passes the stage itself as the container's owner.
        /// </summary>
        private IAccountableSecurityElementsContainer CalculateSecurityElementsForExecutorsContainer() =>
            _registry.TicketsModelFactory.CreateAccountableSecurityElementsContainer(this,
                StoredStage.Container, _isOverriden);

        /// <inheritdoc />
        public string Name
        {
            get => NameMember.Value;
            // The setter reaches ReverseCalculateName through the member, so the read-only check
            // happens there.
            set => NameMember.Value = value;
        }

        /// <summary>
        /// Член отдачи свойства <see cref="Name"/>
        /// </summary>
        private ICalculatedMember<string> NameMember => _nameMember ??= MembersFactory.CreateCalculatedMember<string>(this,
            CalculateName, nameof(Name), GetPublishersForName, ReverseCalculateName);


        /// <summary>
        /// Посчитать значение члена <see cref="Name"/>
        /// </summary>
        /// <returns>Посчитанное значение</returns>
        private string CalculateName() =>
            StoredStage.Name;
        
        /// <summary>
        /// Получить список публикующих членов для свойства <see cref="Name"/>
        /// </summary>
        /// <returns>Список публикующих членов</returns>
        private IList<IPublisher> GetPublishersForName() => new List<IPublisher>
        {
            new MemberProxy(StoredStage, nameof(Name), SubscriptionMode.Hard)
        };

        /// <summary>
        /// Попробовать установить значение <see cref="Name"/>
        /// </summary>
        /// <param name="value">Устанавливаемое значение</param>
        /// <returns>Признак того, что settable-свойство <see cref="Name"/> изменено в ходе выполнения метода</returns>
        private bool ReverseCalculateName(string value)
        {
            // Throws before writing when read-only; returning true reports a change even when the
            // new name equals the old one.
            CheckIsReadOnly();
            StoredStage.Name = value;
            return true;
        }

        #endregion
        
        
        /// <summary>
        /// Guard shared by the name setter and Delete.
        /// </summary>
        private void CheckIsReadOnly()
        {
            if (IsReadOnly)
            {
                throw new AccessControlException();
            }
        }

        /// <inheritdoc cref="IApprovementStage.IsReadOnly"/>
        public bool IsReadOnly => !_isOverriden;

        /// <inheritdoc cref="IApprovementStage.SignAllDerived"/>
        public void SignAllDerived()
        {
            // Calls SubscribeValue on the name member, whose only publisher is a hard MemberProxy
            // on the stored stage's Name; Container is not touched here.
            NameMember.SubscribeValue();
        }

        /// <inheritdoc />
        public void Delete()
        {
            // Deletion is delegated to the stored stage after the read-only check.
            CheckIsReadOnly();
            StoredStage.Delete();
        }
        #region CoreObject

        /// <inheritdoc/>
        public int ObjectId { get; }

        /// <inheritdoc/>
        public short TypeId { get; }

        /// <inheritdoc/>
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

        /// <inheritdoc/>
        public bool WriteAccess => _registry.TicketsManager.Data.Right.IsWrite;

        /// <inheritdoc/>
        public Engine.Concurrency.Package.Right? CalculateRight()
        {
            // The right-change provider is created and subscribed once, and the returned right is
            // always the tickets manager's.
            ITicketsManager ticketsManager = _registry.TicketsManager;
            if (_rightChangedEventProvider == null)
            {
                _rightChangedEventProvider = new StoreablePublisherRightChangedEventProvider(SubscriptionsManager, this);
                _rightChangedEventProvider.SubscribeFor(ticketsManager.Data);
            }

            return ticketsManager.Data.Right;
        }
        #endregion

        #region ISubscriptionMember
        /// <inheritdoc/>
        public ISubscriptionsManager SubscriptionsManager { get; }

        /// <inheritdoc/>
        public EventProcessing EventProcessing { get; }

        private void EventProcessingMethod(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {

        }
        #endregion

        #region IPublisher
        /// <inheritdoc/>
        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        /// <inheritdoc/>
        public bool CanEmit { get => true; set { } }

        /// <inheritdoc/>
        public IEnumerable<ISubscriber> Subscribers { get; set; }

        /// <inheritdoc/>
        public void EmitEvent(Event anEvent)
        {
            // The event goes to the subscriptions manager when there is one; on Deleted,
            // subscribers are detached after receiving it.
            SubscriptionsManager?.EmitEvent(this, anEvent);
            if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Deleted)
            {
                this.UnSubscribeAllSubscribers();
            }
        }
        #endregion
    }
}
