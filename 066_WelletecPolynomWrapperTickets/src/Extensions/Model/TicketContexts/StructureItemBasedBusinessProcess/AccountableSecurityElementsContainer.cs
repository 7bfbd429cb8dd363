/*
 * Wraps a stored set of security elements (users and positions) with a read-only switch and
 * derives three reactive collections from it: the stored elements as they are, the same elements
 * sorted by display name or name, and the users they stand for. Each collection is a calculated
 * member that the members factory builds from two methods. A Calculate method produces the value.
 * A Subscribe method lists the publishers whose changes make the value recalculate. Add and Remove
 * pass to the stored container after a read-only check, while the Can methods give the same answer
 * without throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess
{
    /// <inheritdoc cref="IAccountableSecurityElementsContainer"/>
    public class AccountableSecurityElementsContainer : IAccountableSecurityElementsContainer
    {
        /// <summary>
        /// Хранимый контейнер
        /// </summary>
        private readonly IAccountableSecurityElementsContainerStored _storedContainer;

        /// <summary>
        /// When false the container is read-only: IsReadOnly is its negation, so Add and Remove
        /// throw and both Can methods return false.
        /// </summary>
        private readonly bool _isOverriden;

        /// <summary>
        /// Реестр
        /// </summary>
        private readonly ITicketsModelRegistry _registry;

        /// <summary>
        /// Член отдачи объектов элементов модели безопасности из хранимого контейнера
        /// </summary>
        private System.WeakReference<ICalculatedCollectionMember<ISecurityElement>> _securityElementsStoredMember;

        /// <summary>
        /// Член отдачи объектов элементов модели безопасности, упорядоченных по имени
        /// </summary>
        private System.WeakReference<ICalculatedCollectionMember<ISecurityElement>> _securityElementsMember;

        /// <summary>
        /// Член отдачи пользователей по идентификаторам элементов модели безопасности
        /// </summary>
        private System.WeakReference<ICalculatedCollectionMember<IUser>> _allUsersMember;

        /// <summary>
        /// Провайдер событий изменения статуса доступа
        /// </summary>
        private StoreablePublisherRightChangedEventProvider _rightChangedEventProvider;


        /// <summary>
        /// Фабрика
        /// </summary>
        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        /// <summary>
        /// Конструктор
        /// </summary>
        public AccountableSecurityElementsContainer(IAccountableSecurityElementsContainerOwner infoStorage,
            IAccountableSecurityElementsContainerStored storedContainer, bool isOverriden,
            ISubscriptionsManager subscriptionsManager,
            ITicketsModelRegistry registry)
        {
            // The constructor only keeps its arguments; nothing is read from the stored container
            // until a collection or the right is first requested.
            AccountableSecurityElementsContainerOwner = infoStorage;
            _storedContainer = storedContainer;
            _isOverriden = isOverriden;
            _registry = registry;
            SubscriptionsManager = subscriptionsManager;
            EventProcessing = new EventProcessing(EventProcessingMethod);
            // The generator is given this class's name, and the returned pair supplies both TypeId
            // and ObjectId.
            SimpleIdentifier x = _registry.CommonModelRegistry.ObjectIdGenerator
                                    .GenerateObjectId(nameof(AccountableSecurityElementsContainer));
            TypeId = x.TypeId;
            ObjectId = x.Id;
        }

        #region Ioperations

        /// <inheritdoc />
        public bool AddSecurityElement(ISecurityElement securityElement)
        {
            // Throws AccessControlException before storage is touched when the container is not
            // overridden; otherwise the stored container's own result is returned unchanged.
            CheckIsReadonly();
            return _storedContainer.AddSecurityElement(securityElement);
        }

        /// <inheritdoc />
        public bool RemoveSecurityElement(ISecurityElement securityElement)
        {
            // Same guard as AddSecurityElement; the stored container decides whether anything was
            // removed.
            CheckIsReadonly();
            return _storedContainer.RemoveSecurityElement(securityElement);
        }

        /// <summary>
        /// Shared guard for the two mutating methods; the Can methods test IsReadOnly themselves so
        /// that they never throw.
        /// </summary>
        private void CheckIsReadonly()
        {
            if (this.IsReadOnly)
            {
                throw new AccessControlException();
            }
        }

        /// <inheritdoc cref="IAbleToBeReadOnly.IsReadOnly"/>
        public bool IsReadOnly => !_isOverriden;

        /// <inheritdoc />
        public bool CanAddSecurityElement(ISecurityElement securityElement)
        {
            // Checks run in order: read-only, then duplicate, then type. Only users and positions
            // pass, which are the two cases CalculateAllUsersBySecurityElement can expand.
            // Example: in an overridden container, a position already in the stored set gives
            // false at the duplicate check.
            if (IsReadOnly)
            {
                return false;
            }
            if (SecurityElementsUnordered.Contains(securityElement))
            {
                return false;
            }
            return securityElement is IUser || securityElement is IPosition;
        }

        /// <inheritdoc />
        public bool CanRemoveSecurityElement(ISecurityElement securityElement)
        {
            // Removal is allowed only for an element currently in the stored set; its type is not
            // checked here.
            if (IsReadOnly)
            {
                return false;
            }
            return SecurityElementsUnordered.Contains(securityElement);
        }

        /// <inheritdoc />
        public IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner { get; }

        #endregion

        #region IOperations


        /// <inheritdoc cref="IAccountableSecurityElementsContainer.SecurityElementsUnordered"/>
        public IModelCollection<ISecurityElement> SecurityElementsUnordered => MembersFactory
            .EnsureCalculatedCollectionMember(ref _securityElementsStoredMember, this,
                CalculateSecurityElementsStored,
                SubscribeSecurityElementsStored, nameof(SecurityElementsUnordered)).Collection;

        /// <summary>
        /// Посчитать значение члена <see cref="SecurityElementsUnordered"/>
        /// </summary>
        /// <returns>Посчитанное значение</returns>
        private IEnumerable<ISecurityElement> CalculateSecurityElementsStored() =>
            _storedContainer.SecurityElements;

        /// <summary>
        /// Подписаться на публикующие члены для <see cref="SecurityElementsUnordered"/>
        /// </summary>
        /// <returns>Список публикующих членов</returns>
        private IList<IPublisher>
            SubscribeSecurityElementsStored() =>
            new List<IPublisher>
            {
                _storedContainer.SecurityElements
            };

        /// <inheritdoc cref="IAccountableSecurityElementsContainer.SecurityElements"/>
        public IModelCollection<ISecurityElement> SecurityElements => MembersFactory
            .EnsureCalculatedCollectionMember(ref _securityElementsMember, this,
                CalculateSecurityElements,
                SubscribeSecurityElements, nameof(SecurityElements)).Collection;

        /// <summary>
        /// Посчитать значение члена <see cref="SecurityElements"/>
        /// </summary>
        /// <returns>Посчитанное значение</returns>
        private IEnumerable<ISecurityElement> CalculateSecurityElements() =>
            SecurityElementsUnordered.OrderBy(element => (element as IUser)?.DisplayName ?? (element as IAbleToHaveName)?.Name);


        /// <summary>
        /// Подписаться на публикующие члены для <see cref="SecurityElements" />
        /// </summary>
        /// <returns>Список публикующих членов</returns>
        private IList<IPublisher> SubscribeSecurityElements()
        {
            // The stored collection is listed first so that adding or removing an element re-sorts
            // SecurityElements; the per-element proxies added below make a rename re-sort it as
            // well.
            IList<IPublisher> result = new List<IPublisher>
            {
                SecurityElementsUnordered
            };
            // Proxies are built only for the elements present when this list is produced.
            foreach (ISecurityElement securityElement in SecurityElementsUnordered)
            {
                // Users are watched on DisplayName and other named elements on Name, matching the
                // sort key in CalculateSecurityElements; elements that are neither get no proxy
                // and sort under a null key. Example: a user shown as "Bob", an element named
                // "Accounting" and an unnamed element sort as the unnamed one first (null comes
                // before any string), then Accounting, then Bob.
                if (securityElement is IUser userElement)
                {
                    result.Add(new MemberProxy(userElement, nameof(userElement.DisplayName),
                        SubscriptionMode.Hard));
                }
                else if (securityElement is IAbleToHaveName ableToHaveNameElement)
                {
                    result.Add(new MemberProxy(ableToHaveNameElement, nameof(ableToHaveNameElement.Name),
                        SubscriptionMode.Hard));
                }
            }

            return result;
        }


        /// <inheritdoc cref="IAccountableSecurityElementsContainer.AllUsers"/>
        public IModelCollection<IUser> AllUsers =>
            MembersFactory.EnsureCalculatedCollectionMember(ref _allUsersMember, this,
                CalculateAllUsersBySecurityElements,
                SubscribeAllUsersBySecurityElements, nameof(AllUsers)).Collection;

        /// <summary>
        /// Посчитать значение члена <see cref="AllUsers"/>
        /// </summary>
        /// <returns>Посчитанное значение</returns>
        private IEnumerable<IUser> CalculateAllUsersBySecurityElements()
        {
            // The HashSet removes duplicates, so a user added directly and also held by an added
            // position appears once. Example: elements {user U, position P with users U and V}
            // give {U, V}, in set order rather than sorted.
            HashSet<IUser> result = new();
            foreach (ISecurityElement securityElement in SecurityElementsUnordered)
            {
                foreach (IUser user in CalculateAllUsersBySecurityElement(securityElement))
                {
                    result.Add(user);
                }
            }

            return result;
        }

        /// <summary>
        /// A user stands for itself, and a position for the current contents of its Users
        /// collection. Any other element type throws ArgumentOutOfRangeException, so a single such
        /// element in the stored set makes the whole AllUsers calculation throw.
        /// </summary>
        private IEnumerable<IUser> CalculateAllUsersBySecurityElement(ISecurityElement securityElement)
        {
            List<IUser> result = new ();
            switch (securityElement)
            {
                case IUser securityElementAsUser:
                    result.Add(securityElementAsUser);
                    break;
                case IPosition securityElementAsPosition:
                    IModelCollection<IUser> users = securityElementAsPosition.Users;
                    result.AddRange(users);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }

        /// <summary>
        /// Подписаться на публикующие члены для <see cref="AllUsers"/> 
        /// </summary>
        /// <returns>Список публикующих членов</returns>
        private IList<IPublisher> SubscribeAllUsersBySecurityElements()
        {
            // Besides the stored collection, each position's Users collection is a publisher, so a
            // user joining or leaving a position recalculates AllUsers.
            List<IPublisher> result = new ();
            result.Add(SecurityElementsUnordered);
            foreach (ISecurityElement securityElement in SecurityElementsUnordered)
            {
                result.AddRange(SubscribeAllUsersBySecurityElement(securityElement));
            }

            // Publishers that compare equal are kept once, so each is subscribed a single time.
            result = result.Distinct().ToList();

            return result;
        }

        /// <summary>
        /// Mirrors the switch in CalculateAllUsersBySecurityElement so that every source that
        /// calculation reads is also subscribed. A user adds nothing because the user object itself
        /// is collected, not one of its properties. Keep both switches in step when another element
        /// type is supported.
        /// </summary>
        private IList<IPublisher> SubscribeAllUsersBySecurityElement(ISecurityElement securityElement)
        {
            List<IPublisher> result = new ();
            switch (securityElement)
            {
                case IUser:
                    return result;
                case IPosition securityElementAsPosition:
                    IModelCollection<IUser> users = securityElementAsPosition.Users;
                    result.Add(users);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }

        #endregion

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
            // The first call creates a right-change provider and subscribes it to the tickets
            // manager's data, and later calls reuse it. The returned right is always the tickets
            // manager's, so this container has no right of its own.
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
            // The event goes to the subscriptions manager when there is one. On a transition to
            // Deleted, subscribers are detached only after they have received that event.
            SubscriptionsManager?.EmitEvent(this, anEvent);
            if (anEvent is StateChangedEvent stateChangedEvent && stateChangedEvent.NewState == ObjectState.Deleted)
            {
                this.UnSubscribeAllSubscribers();
            }
        }
        #endregion
    }
}
