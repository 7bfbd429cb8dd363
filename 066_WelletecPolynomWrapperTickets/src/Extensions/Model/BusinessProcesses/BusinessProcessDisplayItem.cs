/*
 * Presents one user task of a business process as a transient display row, paired with an optional
 * stored record of the task's completion. The accountable user, the permission to set it, the
 * permission to delete and the list of candidate users are calculated members, and each one
 * recalculates when the task's lane publishes a change to the matching member. Writing the
 * accountable user goes through a reverse calculation that checks permission, sets the lane's user
 * and tells the ticket that the process changed. As a publisher the object forwards its events to
 * the subscriptions manager, and it ignores the events delivered to it.
 */
using System;
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses
{
    /// <summary>
    /// Реализация элемента дисплея бизнес-процесса.
    /// </summary>
    public class BusinessProcessDisplayItem : IBusinessProcessDisplayItem
    {
        private readonly ITicketsModelRegistry _registry;
        private readonly IMembersFactory _membersFactory;
        /// <summary>
        /// Created on first access and kept for the object's lifetime; the same pattern holds for
        /// the other calculated members below.
        /// </summary>
        private ICalculatedMember<IUser> _currentAccountableUser;
        private ICalculatedMember<bool> _canSetCurrentAccountableUser;
        /// <summary>
        /// Passed by ref to EnsureCalculatedCollectionMember, which fills or reuses it.
        /// </summary>
        private WeakReference<ICalculatedCollectionMember<IUser>> _availableAccountableUsersMember;
        private ICalculatedMember<bool> _canDelete;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="userTask"> Задание с одним пользователем. </param>
        /// <param name="storedItemItem"> Хранимый элемент дисплея. </param>
        /// <param name="subscriptionsManager"> Менеджер подписок. </param>
        /// <param name="registry"> Реестр расширения бизнес-процесса и тикета. </param>
        public BusinessProcessDisplayItem(IUserTask userTask, IBusinessProcessDisplayItemStored storedItemItem, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
        {
            _registry = registry;
            SubscriptionsManager = subscriptionsManager;
            // Events delivered to this object go to a handler that does nothing.
            EventProcessing = EventProcessingMethod;
            StoredItem = storedItemItem;
            UserTask = userTask;
            _membersFactory = registry.MembersFactory;
            // The identity comes from the registry's generator for this type name, because the
            // object is transient and has no stored identity.
            SimpleIdentifier identifier = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("BusinessProcessDisplayItem");
            TypeId = identifier.TypeId;
            ObjectId = identifier.Id;
        }

        public int ObjectId { get; }
        public short TypeId { get; }
        public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;

        /// <summary>
        /// Возвращает хранимый элемент дисплея.
        /// </summary>
        public IBusinessProcessDisplayItemStored StoredItem { get; }

        /// <summary>
        /// Возвращает значение, указывающее, есть ли у пользователя возможность записи для данного объекта.
        /// Всегда должно возвращать false.
        /// </summary>
        public bool WriteAccess => false;

        /// <summary>
        /// A reverse calculation is supplied, so assigning CurrentAccountableUser goes through
        /// CalculateReverseCurrentAccountableUser instead of storing the value directly.
        /// </summary>
        private ICalculatedMember<IUser> CurrentAccountableUserMember =>
            _currentAccountableUser ?? (_currentAccountableUser = _membersFactory.CreateCalculatedMember<IUser>(
            this, CalculateCurrentAccountableUser, nameof(CurrentAccountableUser), GetPublishersCurrentAccountableUser, CalculateReverseCurrentAccountableUser));

        /// <summary>
        /// Возвращает или задает ответственного пользователя.
        /// </summary>
        public IUser CurrentAccountableUser
        {
            get => CurrentAccountableUserMember.Value;
            set => CurrentAccountableUserMember.Value = value;
        }

        private IUser CalculateCurrentAccountableUser()
        {
            // Yields null when the task or its lane is absent.
            return UserTask?.Lane?.User;
        }

        private IList<IPublisher> GetPublishersCurrentAccountableUser()
        {
            ILane lane;
            // A MemberProxy on the lane's User member makes a change of the lane's user recompute
            // this value; with no lane there is nothing to follow.
            if ((lane = UserTask?.Lane) != null)
                return new List<IPublisher>
                    {new MemberProxy(lane, nameof(lane.User))};
            return Array.Empty<IPublisher>();
        }

        /// <summary>
        /// Assigning the user already on the lane, by reference, returns false without a permission
        /// check or a write. Otherwise the write is refused with AccessControlException when
        /// CanSetCurrentAccountableUser is false, and true reports a real change.
        /// </summary>
        private bool CalculateReverseCurrentAccountableUser(IUser arg)
        {
            var lane = UserTask.Lane;
            var oldUser = lane.User;
            var newUser = arg;
            if(ReferenceEquals(oldUser, newUser))
                return false;

            if (!CanSetCurrentAccountableUser)
                throw new AccessControlException();
            lane.User = newUser;
            // The ticket is told only after the lane's user has been replaced, so it observes the
            // new state.
            UserTask.BusinessProcess.Ticket.OnBusinessProcessChanged();
            return true;
        }

        /// <summary>
        /// Возвращает задание с одним пользователем.
        /// </summary>
        public IUserTask UserTask { get; }

        /// <summary>
        /// Возвращает доступных пользователей.
        /// </summary>
        public IModelCollection<IUser> AvailableAccountableUsers => _membersFactory.EnsureCalculatedCollectionMember<IUser>(
            ref _availableAccountableUsersMember, this, CalculateAvailableAccountableUsers, GetPublishersAvailableAccountableUsers, nameof(AvailableAccountableUsers)).Collection;

        private IEnumerable<IUser> CalculateAvailableAccountableUsers()
        {
            // A direct pass-through: the lane's AvailableUsers is both the source and the single
            // publisher.
            return UserTask.Lane.AvailableUsers;
        }

        private IList<IPublisher> GetPublishersAvailableAccountableUsers()
        {
            return new List<IPublisher> { UserTask.Lane.AvailableUsers };
        }

        /// <summary>
        /// Возвращает значение, указывающее, можно ли назначить ответственного вручную
        /// </summary>
        public bool CanSetCurrentAccountableUser => (_canSetCurrentAccountableUser ?? (_canSetCurrentAccountableUser = _membersFactory.CreateCalculatedMember(
            this, CalculateCanSetCurrentAccountableUser, nameof(CanSetCurrentAccountableUser), GetPublishersCanSetCurrentAccountableUser))).Value;

        private bool CalculateCanSetCurrentAccountableUser()
        {
            // Comparing with true maps a missing task or lane to false.
            return UserTask?.Lane?.CanSetUser == true;
        }

        private IList<IPublisher> GetPublishersCanSetCurrentAccountableUser()
        {
            ILane lane;
            // Unlike the accountable-user publishers, UserTask is dereferenced here without a null
            // check.
            if ((lane = UserTask.Lane) != null)
                return new List<IPublisher>()
                    {
                        new MemberProxy(
                            lane,
                            nameof(lane.CanSetUser))
                    };
            return Array.Empty<IPublisher>();
        }

        /// <summary>
        /// Возвращает характер выполняемой работы этапа, в котором находится пользователь.
        /// </summary>
        public string NatureOfWork
        {
            get
            {
                // The checks run in this order and the first matching classification wins; a lane
                // that matches none shows its definition's own Nature text.
                if (_registry.IsLaneApproving(UserTask.Lane.Definition))
                    return StringResources.BusinessProcessDefinitionAgreement;
                if (_registry.IsLaneExecution(UserTask.Lane.Definition))
                    return StringResources.BusinessProcessDefinitionPerfomance;
                if (_registry.IsLaneInitiation(UserTask.Lane.Definition))
                    return StringResources.BusinessProcessDefinitionDevelopment;
                if (_registry.IsLaneFinish(UserTask.Lane.Definition))
                    return StringResources.BusinessProcessDefinitionCompletion;
                return UserTask.Lane.Definition.Nature;
            }
        }

        /// <summary>
        /// Возвращает название задания.
        /// </summary>
        public string TaskName => UserTask.Definition.Name;

        /// <summary>
        /// Возвращает признак, указывающий, что задание выполнено.
        /// </summary>
        public bool IsCompleted => StoredItem != null;

        /// <summary>
        /// Возвращает дату выполнения задания.
        /// </summary>
        public DateTime DateOfCompletion => StoredItem?.DateOfCompletion ?? DateTime.MinValue;

        /// <summary>
        /// Follows the lane's CanDelete member in the same way that CanSetCurrentAccountableUser
        /// follows CanSetUser.
        /// </summary>
        public bool CanDelete => (_canDelete ?? (_canDelete = _membersFactory.CreateCalculatedMember(
            this, CalculateCanDelete, nameof(CanDelete), GetPublishersCanDelete))).Value;

        private bool CalculateCanDelete()
        {
            return UserTask?.Lane?.CanDelete == true;
        }

        private IList<IPublisher> GetPublishersCanDelete()
        {
            ILane lane;
            if ((lane = UserTask.Lane) != null)
                return new List<IPublisher>()
                    {
                        new MemberProxy(
                            lane,
                            nameof(lane.CanDelete))
                    };
            return Array.Empty<IPublisher>();
        }

        /// <summary>
        /// Удаляет элемент бизнес-процесса
        /// </summary>
        public void Delete()
        {
            // The ticket is captured before the lane is deleted and is notified afterwards.
            var ticket = UserTask.BusinessProcess.Ticket;
            UserTask.Lane.Delete();
            ticket.OnBusinessProcessChanged();
        }

        /// <summary>
        /// Сигнализирует всем виртуальным свойствам с подпиской о необходимости проверки новых значений,
        /// что приводит к обновлению связанных с ним представлений, а так же корректировки внутренних данных.
        /// </summary>
        public void SignAllDerived()
        {
            // Only the accountable-user member is re-subscribed here.
            CurrentAccountableUserMember.SubscribeValue();
        }

        public ISubscriptionsManager SubscriptionsManager { get; }
        public EventProcessing EventProcessing { get; }

        private void EventProcessingMethod(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info,
            Polynom.Common.Subscriptions.Event @event)
        {
            // Incoming events are ignored.
            return;
        }

        public IReadOnlyCollection<IPublisher> Publishers { get; set; }

        public bool CanEmit
        {
            // Always reports true, and the setter discards the assigned value.
            get => true;
            set {}
        }

        public IEnumerable<ISubscriber> Subscribers { get; set; }

        public void EmitEvent(Polynom.Common.Subscriptions.Event anEvent)
        {
            // Events reach subscribers only through the manager. A StateChangedEvent into Zombie
            // then detaches every subscriber after they have been informed.
            if (SubscriptionsManager != null)
                SubscriptionsManager.EmitEvent(this, anEvent);
            if ((anEvent as StateChangedEvent)?.NewState == ObjectState.Zombie)
                this.UnSubscribeAllSubscribers();
        }
    }
}
