using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.BusinessProcessDefinitions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.BusinessProcesses.Commands;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Exceptions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model.TicketContexts.StructureItemBasedBusinessProcess;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    /// <summary>
    /// Поручение (заявка), описанное в модели: данные, бизнес-процесс, сообщения, файлы, свойства и подписчики.
    /// </summary>
    public class Ticket : ModelObject, ITicket
    {
        private readonly ITicketsModelRegistry _registry;
        private readonly IPropertyValueOwnerBehavior _propertyValueOwnerBehavior;
        private readonly IFilesOwnerBehavior _filesOwnerBehavior;
        private readonly ITicketMessagesOwnerBehavior _ticketMessagesOwnerBehavior;
        private readonly IPersistentPublisherBehavior _persistentPublisherBehavior;

        private ICalculatedMember<bool> _isAllowedToEditByCurrentStatus;
        private ICalculatedMember<bool> _isCurrentUserOwnerOfCurrentLane;
        private ICalculatedMember<bool> _isCurrentUserOwnerOfAnyLane;
        private ICalculatedMember<bool> _canEdit;
        private ICalculatedMember<IList<IBusinessProcessCommand>> _commands;
        private WeakReference<ICalculatedCollectionMember<ITicketMessage>> _comments;
        private WeakReference<ICalculatedCollectionMember<ITicketMessage>> _systemEvents;
        private WeakReference<ICalculatedCollectionMember<IBusinessProcessDisplayItem>> _businessProcessDisplayItems;
        private WeakReference<ICalculatedCollectionMember<IConcept>> _autoAppointedConcepts;
        private WeakReference<IStoredCollectionMember<IPersistentSubscriber>> _persistentSubscribers;
        private WeakReference<IStoredCollectionMember<IPersistentSubscription>> _persistentSubscriptionData;

        public Ticket(ITicketData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            var factory = _registry.TicketsModelFactory;
            _propertyValueOwnerBehavior = factory.CreatePropertyValueOwnerBehavior(this);
            _filesOwnerBehavior = factory.CreateFilesOwnerBehavior(this);
            _ticketMessagesOwnerBehavior = factory.CreateTicketMessagesOwnerBehavior(this);
            _persistentPublisherBehavior = factory.CreatePersistentPublisherBehavior(this);
        }

        #region Data

        public new ITicketData Data => (ITicketData)base.Data;

        ITicketMessagesOwnerData ITicketMessagesOwner.Data => Data;

        IFilesOwnerData IFilesOwner.Data => Data;

        IPropertyValueOwnerData IPropertyOwner.Data => Data;

        ICustomPropertyValueOwnerData IPropertyValueOwner.Data => Data;

        IPersistentPublisherData IPersistentPublisher.Data => Data;

        private IMembersFactory Members => _registry.MembersFactory;

        private IUser CurrentUser => _registry.CurrentUser;

        private bool IsAdministrator => _registry.TicketsManager.CanCurrentUserEditTicketsAsAdministrator;

        #endregion

        #region Simple attributes

        public Guid Id => Data.Id;

        public string Name
        {
            get => Data.Name;
            set
            {
                CheckRight(CanEditName);
                Data.Name = value;
                AssignTicketConceptProperty(_registry.PropertiesModelRegistry.PropertyDefinitionsPackageRegistry.NamePropDef, value);
            }
        }

        public string Description
        {
            get => Data.Description;
            set
            {
                CheckRight(CanEditDescription);
                Data.Description = value;
            }
        }

        public string Number
        {
            get => Data.Number;
            set
            {
                CheckRight(CanEditNumber);
                // Номер должен быть уникален среди всех заявок менеджера.
                if (!string.IsNullOrEmpty(value) &&
                    _registry.TicketsManager.AllTickets.Any(ticket => !ReferenceEquals(ticket, this) && ticket.Number == value))
                {
                    throw new TicketsException(TicketsStringResources.NumberMustBeUnique);
                }

                Data.Number = value;
                AssignTicketConceptProperty(_registry.NumberPropertyDefinition, value);
            }
        }

        /// <summary>
        /// Наименование и номер хранятся в данных заявки и дублируются в свойства концепта заявки,
        /// которые TicketsModelDeployer делает индексируемыми: по ним заявку находит полнотекстовый поиск.
        /// </summary>
        private void AssignTicketConceptProperty(IPropertyDefinition propertyDefinition, string value) =>
            _registry.PropertiesModelRegistry.OwnershipPackageRegistry.ModelObjectsFactory
                .CreateConceptualProperty(this, _registry.TicketConcept, propertyDefinition, OwnerPropertyOptions.DefaultNoEvents)
                .Assign(new StringPropertyValueProxy(value, _registry.PropertiesModelRegistry.CommonModelRegistry));

        public DateTime DateOfCreation => Data.DateOfCreation;

        public DateTime DateOfStart
        {
            get => Data.DateOfStart;
            set => Data.DateOfStart = value;
        }

        public DateTime PlannedDateOfCompletion
        {
            get => Data.PlannedDateOfCompletion;
            set
            {
                CheckRight(CanEditPlannedDateOfCompletion);
                Data.PlannedDateOfCompletion = value;
            }
        }

        public DateTime DateOfCompletion
        {
            get => Data.DateOfCompletion;
            set => Data.DateOfCompletion = value;
        }

        public TicketNature Nature
        {
            get => Data.Nature;
            set
            {
                CheckRight(CanEditNature);
                if (value == TicketNature.None)
                {
                    throw new TicketsException(TicketsStringResources.CannotSetNoneNatureExceptionMessage);
                }

                Data.Nature = value;
            }
        }

        public TicketStatus Status
        {
            get => Data.Status;
            set => Data.Status = value;
        }

        public TicketPriority Priority
        {
            get => Data.Priority;
            set
            {
                CheckRight(CanEditPriority);
                if (value == TicketPriority.None)
                {
                    throw new TicketsException(TicketsStringResources.CannotSetNonePriorityExceptionMessage);
                }

                Data.Priority = value;
            }
        }

        public string StructureItemLocation => Data.StructureItemLocation;

        public void SetStructureItemLocation(string value, string comment, bool rebuildExecution, bool rebuildApproving)
        {
            CheckRight(CanEditStructureItemLocation);
            Data.StructureItemLocation = value;
            if (BusinessProcess.Context is ITicketStructureItemContext context)
            {
                context.SetStructureItem(_registry.GetStructureItemBy(value), rebuildExecution, rebuildApproving);
            }

            AddSystemEvent(TicketsStringResources.NotificationHeaderChangedStructureItem, JoinBody(TicketsStringResources.NotificationContextChangedFoundation, comment));
            OnPropertyChanged(nameof(StructureItemLocation));
        }

        public string ObjectLocation => Data.ObjectLocation;

        public void SetObjectLocation(string value, string comment)
        {
            CheckRight(CanEditObjectLocation);
            Data.ObjectLocation = value;
            AddSystemEvent(TicketsStringResources.NotificationHeaderObject, JoinBody(TicketsStringResources.NotificationSetNewObjectFoundation, comment));
            OnPropertyChanged(nameof(ObjectLocation));
        }

        #endregion

        #region Rights

        public bool IsAllowedToEditByCurrentStatus => (_isAllowedToEditByCurrentStatus ??= Members.CreateCalculatedMember(this,
            () => !TicketsManager.StatusIsFinished(Status), nameof(IsAllowedToEditByCurrentStatus),
            () => (IList<IPublisher>)new List<IPublisher> { new MemberProxy(this, nameof(Status)) })).Value;

        public bool IsCurrentUserOwnerOfCurrentLane => (_isCurrentUserOwnerOfCurrentLane ??= Members.CreateCalculatedMember(this,
            () => CurrentUser != null && ReferenceEquals(BusinessProcess.CurrentNode?.Lane?.User, CurrentUser),
            nameof(IsCurrentUserOwnerOfCurrentLane), GetPublishersLanes)).Value;

        public bool IsCurrentUserOwnerOfAnyLane => (_isCurrentUserOwnerOfAnyLane ??= Members.CreateCalculatedMember(this,
            () => CurrentUser != null && BusinessProcess.Lanes.Any(lane => ReferenceEquals(lane.User, CurrentUser)),
            nameof(IsCurrentUserOwnerOfAnyLane), GetPublishersLanes)).Value;

        private IList<IPublisher> GetPublishersLanes()
        {
            var businessProcess = BusinessProcess;
            var result = new List<IPublisher>
            {
                new MemberProxy(businessProcess, nameof(IBusinessProcess.CurrentNode), SubscriptionMode.Weak),
                businessProcess.Lanes
            };
            result.AddRange(businessProcess.Lanes.Select(lane => new MemberProxy(lane, nameof(ILane.User), SubscriptionMode.Weak)));
            return result;
        }

        /// <summary>
        /// Администратор заявок может всё; остальные - только ответственный за текущий шаг, пока заявка не завершена.
        /// </summary>
        private bool CanEdit => (_canEdit ??= Members.CreateCalculatedMember(this,
            () => IsAdministrator || IsAllowedToEditByCurrentStatus && IsCurrentUserOwnerOfCurrentLane,
            nameof(CanEdit),
            () => (IList<IPublisher>)new List<IPublisher>
            {
                new MemberProxy(_registry.TicketsManager, nameof(ITicketsManager.CanCurrentUserEditTicketsAsAdministrator), SubscriptionMode.Weak),
                new MemberProxy(this, nameof(IsAllowedToEditByCurrentStatus)),
                new MemberProxy(this, nameof(IsCurrentUserOwnerOfCurrentLane))
            })).Value;

        public bool CanEditAdditionalProperties => CanEdit;

        public bool CanEditName => CanEdit;

        public bool CanEditDescription => CanEdit;

        public bool CanEditNumber => IsAdministrator;

        public bool CanEditPlannedDateOfCompletion => CanEdit;

        public bool CanEditStructureItemLocation => CanEdit && BusinessProcess.Context.CanEditBusinessProcess;

        public bool CanEditObjectLocation => CanEdit;

        public bool CanEditNature => CanEdit;

        public bool CanEditPriority => CanEdit;

        public bool CanEditCurrentAccountableUser => CanEdit;

        public bool CanEditAttachments => CanEdit;

        public bool CanComment => IsAdministrator || IsAllowedToEditByCurrentStatus && (IsCurrentUserOwnerOfAnyLane || IsSubscribedByCurrentUser);

        /// <summary>
        /// Удалить можно только неактивированную заявку её создателю, либо администратору заявок.
        /// </summary>
        public bool CanDelete => IsAdministrator || Status == TicketStatus.Inactive && CurrentUser != null && ReferenceEquals(Creator, CurrentUser);

        /// <summary>
        /// Создатель может отозвать незавершенную заявку, которая сейчас у другого ответственного.
        /// </summary>
        public bool CanRevoke => IsAllowedToEditByCurrentStatus && CurrentUser != null && ReferenceEquals(Creator, CurrentUser) &&
                                 !ReferenceEquals(CurrentAccountableUser, CurrentUser);

        public bool CanAddApprovementStage => IsAdministrator ||
                                              IsAllowedToEditByCurrentStatus && IsCurrentUserOwnerOfAnyLane & BusinessProcess.Context.CanEditBusinessProcess;

        private static void CheckRight(bool right)
        {
            if (!right)
            {
                throw new AccessControlException();
            }
        }

        #endregion

        #region Business process

        public IBusinessProcess BusinessProcess => _registry.TicketsModelFactory.CreateBusinessProcess(Data.BusinessProcess);

        public IUser Creator => Data.Creator == null ? null : _registry.GetUser(Data.Creator);

        public IUser CurrentAccountableUser => BusinessProcess.CurrentNode?.Lane?.User;

        public void SetCurrentAccountableUser(IUser value, string comment)
        {
            CheckRight(CanEditCurrentAccountableUser);
            BusinessProcess.CurrentNode.Lane.User = value;
            AddSystemEvent(TicketsStringResources.NotificationHeaderAccountableUserChanged,
                JoinBody(TicketsStringResources.NotificationChangedCurrentAccountableUserFoundation, comment));
        }

        /// <summary>
        /// Команды - входные команды узлов, следующих за текущим.
        /// </summary>
        public IList<IBusinessProcessCommand> Commands => (_commands ??= Members.CreateCalculatedMember(this, CalculateCommands, nameof(Commands), GetPublishersCommands)).Value;

        private IList<IBusinessProcessCommand> CalculateCommands()
        {
            var currentNode = BusinessProcess.CurrentNode;
            if (currentNode == null)
            {
                return new List<IBusinessProcessCommand>();
            }

            return currentNode.NextNodes.SelectMany(node => node.InputCommands ?? Enumerable.Empty<IBusinessProcessCommand>()).ToList();
        }

        private IList<IPublisher> GetPublishersCommands()
        {
            var businessProcess = BusinessProcess;
            var result = new List<IPublisher> { new MemberProxy(businessProcess, nameof(IBusinessProcess.CurrentNode), SubscriptionMode.Weak) };
            var currentNode = businessProcess.CurrentNode;
            if (currentNode != null)
            {
                result.Add(currentNode.NextNodes);
                result.AddRange(currentNode.NextNodes.Select(node => new MemberProxy(node, nameof(IBusinessProcessItem.InputCommands), SubscriptionMode.Weak)));
            }

            return result;
        }

        public IModelCollection<IBusinessProcessDisplayItem> BusinessProcessDisplayItems =>
            Members.EnsureCalculatedCollectionMember(ref _businessProcessDisplayItems, this, DeriveBusinessProcessDisplayItems, GetPublishersBusinessProcessDisplayItems).Collection;

        private IEnumerable<IBusinessProcessDisplayItem> DeriveBusinessProcessDisplayItems()
        {
            return BusinessProcess.Items.OfType<IUserTask>()
                .SelectMany(task => task.BusinessProcessDisplayStoredItems.Select(stored => (task, stored)))
                .OrderBy(pair => pair.stored.DateOfCompletion)
                .Select(pair => _registry.TicketsModelFactory.CreateBusinessProcessDisplayItem(pair.task, pair.stored))
                .ToList();
        }

        private IList<IPublisher> GetPublishersBusinessProcessDisplayItems()
        {
            var items = BusinessProcess.Items;
            var result = new List<IPublisher> { items };
            result.AddRange(items.OfType<IUserTask>().Select(task => task.BusinessProcessDisplayStoredItems));
            return result;
        }

        public void OnCurrentNodeChanged(IBusinessProcessItem oldCurrentNode, IBusinessProcessItem newCurrentNode)
        {
            // Выполненная задача остается в истории действий поручения.
            if (oldCurrentNode is IUserTask executedTask)
            {
                _registry.CreateBusinessProcessDisplayItemStored(executedTask);
            }

            OnPropertyChanged(nameof(CurrentAccountableUser));
        }

        /// <summary>
        /// Переводит процесс на новый узел: статус из описания узла, системное событие, оповещение подписчиков.
        /// </summary>
        public void OnExecutedCommand(IBusinessProcessItem newBusinessProcessItem, string comment)
        {
            var businessProcess = BusinessProcess;
            businessProcess.CurrentNode = newBusinessProcessItem;

            if (newBusinessProcessItem.Definition is IBusinessProcessItemDefinitionWithInputCommand definition)
            {
                Status = definition.InputStatusValue;
                var foundation = ReplacePlaceholders(definition.InputEventHeaderFoundation, newBusinessProcessItem);
                var header = definition.InputNotificationHeader;
                if (foundation != null || header != null)
                {
                    AddSystemEvent(header, JoinBody(foundation, comment));
                    Notify(header, JoinBody(foundation, comment));
                }
            }

            if (TicketsManager.StatusIsFinished(Status))
            {
                AddToTicketsLogOfObject();
            }

            SetUnreadStatusForInvolvedUsers();
        }

        private string ReplacePlaceholders(string text, IBusinessProcessItem item)
        {
            if (text == null)
            {
                return null;
            }

            return text.Replace("%ActionExecuterName%", CurrentUser?.DisplayName ?? string.Empty)
                       .Replace("%CurrentUserTaskName%", (item.Definition as IUserTaskDefinition)?.Name ?? string.Empty)
                       .Replace("%TargetItemOwnerName%", item.Lane?.User?.DisplayName ?? string.Empty);
        }

        /// <summary>
        /// Завершенная заявка попадает в журнал заявок объекта, указанного в ней.
        /// </summary>
        private void AddToTicketsLogOfObject()
        {
            if (Data.Record != null || string.IsNullOrEmpty(ObjectLocation))
            {
                return;
            }

            if (_registry.GetObjectByLocation(ObjectLocation) is IClassificationItem item)
            {
                var log = _registry.EnsureTicketsLogStored(item);
                if (log != null)
                {
                    _registry.CreateTicketsLogRecord(log, this);
                }
            }
        }

        public void OnCurrentAccountableUserChanged()
        {
            OnPropertyChanged(nameof(CurrentAccountableUser));
            // CanRevoke reads the current accountable user; the application server passes the change on to its clients.
            OnPropertyChanged(nameof(CanRevoke));
            Notify(TicketsStringResources.NotificationHeaderAccountableUserChanged,
                TicketsStringResources.NotificationChangedCurrentAccountableUserForTargetUserFoundation + " " + CurrentAccountableUser?.DisplayName);
        }

        public void OnBusinessProcessChanged()
        {
            OnPropertyChanged(nameof(BusinessProcess));
            AddSystemEvent(TicketsStringResources.NotificationHeaderBusinessProcessChanged, TicketsStringResources.NotificationChangedBusinessProcessFoundation);
        }

        public void ReportToAdministrator(string reportMessage)
        {
            var message = new NotificationMessage(
                string.Format(TicketsStringResources.NotificationHeaderReportToAdministrator, Name, Number),
                JoinBody(TicketsStringResources.NotificationReportToAdministratorFoundation, reportMessage));
            var notificationSystem = _registry.PropertiesModelRegistry.SecurityModelRegistry.NotificationsModelRegistry.NotificationSystem;
            foreach (var administrator in _registry.PropertiesModelRegistry.SecurityModelRegistry.TicketsAdministratorsRole.AllUsers)
            {
                notificationSystem.Notify(message, administrator, this);
            }
        }

        public void Revoke(string comment)
        {
            CheckRight(CanRevoke);
            BusinessProcess.CurrentNode.Lane.SetUserDirectly(CurrentUser);
            OnCurrentAccountableUserChanged();
            AddSystemEvent(TicketsStringResources.NotificationHeaderRevoke, JoinBody(TicketsStringResources.NotificationRevokeFoundation, comment));
        }

        public void AddApprovementStage()
        {
            CheckRight(CanAddApprovementStage);
            BusinessProcess.AddApprovementStage();
        }

        /// <summary>
        /// Убирает реализованные концепты, которых нет среди автоматически назначенных.
        /// </summary>
        public void RemoveRedundantRealizedContracts()
        {
            var autoAppointed = new HashSet<IConcept>(AutoAppointedConcepts);
            foreach (var concept in RealizedContracts.OfType<IConcept>().Where(concept => !autoAppointed.Contains(concept)).ToList())
            {
                if (CanDerealizeContract(concept))
                {
                    DerealizeContract(concept);
                }
            }
        }

        public void CompleteCreate()
        {
            // Новая заявка реализует концепт заявки и получает номер от нумератора менеджера заявок.
            foreach (var concept in AutoAppointedConcepts)
            {
                if (!Realizes(concept))
                {
                    RealizeContract(concept);
                }
            }

            if (string.IsNullOrEmpty(Data.Number))
            {
                Data.Number = _registry.TicketsManager.Numerator.GenerateNewNumberAndUpdateCounter(DateOfCreation);
                AssignTicketConceptProperty(_registry.NumberPropertyDefinition, Data.Number);
            }
        }

        public void Delete()
        {
            CheckRight(CanDelete);
            Data.PrivateDelete();
        }

        #endregion

        #region Messages

        public IModelCollection<ITicketMessage> Messages => _ticketMessagesOwnerBehavior.Messages;

        public ITicket OwnerTicket => this;

        public ITicketMessage CreateComment(string body) => CreateComment(this, body);

        public ITicketMessage CreateComment(ITicketMessagesOwner owner, string body) => _ticketMessagesOwnerBehavior.CreateComment(owner, body);

        public IModelCollection<ITicketMessage> Comments =>
            Members.EnsureCalculatedCollectionMember(ref _comments, this, () => Messages.Where(message => message.MessageType != TicketMessageType.SystemEvent), () => (IPublisher)Messages).Collection;

        public IModelCollection<ITicketMessage> SystemEvents =>
            Members.EnsureCalculatedCollectionMember(ref _systemEvents, this, () => Messages.Where(message => message.MessageType == TicketMessageType.SystemEvent), () => (IPublisher)Messages).Collection;

        private void AddSystemEvent(string header, string body)
        {
            _ticketMessagesOwnerBehavior.CreateSystemEvent(body, header);
        }

        private static string JoinBody(string foundation, string comment)
        {
            return string.IsNullOrEmpty(comment) ? foundation : foundation + Environment.NewLine + comment;
        }

        #endregion

        #region Subscribers, notifications, unread status

        public IModelCollection<IPersistentSubscriber> PersistentSubscribers =>
            Members.EnsureStoredCollectionMember<IPersistentSubscriberData, IPersistentSubscriber>(ref _persistentSubscribers, Data.PersistentSubscribers, this).Collection;

        public IModelCollection<IPersistentSubscription> PersistentSubscriptionData =>
            Members.EnsureStoredCollectionMember<IPersistentSubscriptionData, IPersistentSubscription>(ref _persistentSubscriptionData, Data.PersistentSubscriptionData, this).Collection;

        public IPersistentSubscription EnsureRolePersistentSubscribers(IPersistentSubscriber obj) =>
            _registry.TicketsModelFactory.CreatePersistentSubscription(Data.EnsureRolePersistentSubscribers(obj?.Data));

        public IPersistentSubscription GetRolePersistentSubscribers(IPersistentSubscriber obj)
        {
            var subscription = Data.GetRolePersistentSubscribers(obj?.Data);
            return subscription == null ? null : _registry.TicketsModelFactory.CreatePersistentSubscription(subscription);
        }

        public bool RemoveRolePersistentSubscribers(IPersistentSubscriber obj) => Data.RemoveRolePersistentSubscribers(obj?.Data);

        public bool IsSubscribedByCurrentUser
        {
            get => CurrentUser != null && IsSubscribedByUser(CurrentUser);
            set
            {
                if (value)
                {
                    AddSubscriber(CurrentUser);
                }
                else
                {
                    RemoveSubscriber(CurrentUser);
                }
            }
        }

        public bool IsSubscribedByUser(IUser user) => user != null && Data.GetRolePersistentSubscribers(user.Data) != null;

        public void AddSubscriber(IUser user)
        {
            if (user != null)
            {
                _persistentPublisherBehavior.PersistentSubscribe(user);
            }
        }

        public void RemoveSubscriber(IUser user)
        {
            if (user != null)
            {
                _persistentPublisherBehavior.PersistentUnsubscribe(user);
            }
        }

        /// <summary>
        /// Оповещает подписчиков (кроме текущего пользователя) через их систему оповещения.
        /// </summary>
        private void Notify(string header, string body)
        {
            var subject = TicketsStringResources.NotificationPartTicketNumber + Number + (header == null ? string.Empty : ": " + header);
            _persistentPublisherBehavior.RaisePersistentEvent(new PersistentNotificationChangedEventArgs(new NotificationMessage(subject, body)));
        }

        public bool IsUnread
        {
            get => CurrentUser != null && IsUnreadFor(CurrentUser);
            set
            {
                if (CurrentUser != null)
                {
                    SetIsUnreadFor(CurrentUser, value);
                }
            }
        }

        private static ITicketUserOptions GetTicketUserOptions(IUser user) => (ITicketUserOptions)user.Options.TicketUserOptions;

        public void SetIsUnreadFor(IUser user, bool value)
        {
            var options = GetTicketUserOptions(user);
            if (value)
            {
                Data.EnsureRoleTicketUserOptions(options.Data);
            }
            else
            {
                Data.RemoveRoleTicketUserOptions(options.Data);
            }

            OnPropertyChanged(nameof(IsUnread));
        }

        public bool IsUnreadFor(IUser user) => Data.GetRoleTicketUserOptions(GetTicketUserOptions(user).Data) != null;

        public void SetUnreadStatusForInvolvedUsers()
        {
            foreach (var user in PersistentSubscribers.OfType<IUser>().Where(user => !ReferenceEquals(user, CurrentUser)).ToList())
            {
                SetIsUnreadFor(user, true);
            }
        }

        #endregion

        #region Files

        public IModelCollection<IFile> Files => _filesOwnerBehavior.Files;

        public IFile AddFile(byte[] body, string name, Guid id)
        {
            CheckRight(CanEditAttachments);
            var file = _filesOwnerBehavior.AddFile(body, name, id);
            AddSystemEvent(TicketsStringResources.NotificationHeaderFile, TicketsStringResources.NotificationAddedFileFoundation + " " + name);
            return file;
        }

        public void DeleteFile(IFile file)
        {
            CheckRight(CanEditAttachments);
            var name = file.Name;
            _filesOwnerBehavior.DeleteFile(file);
            AddSystemEvent(TicketsStringResources.NotificationHeaderFile, TicketsStringResources.NotificationDeletedFileFoundation + " " + name);
        }

        #endregion

        #region Property owner

        public int Hash
        {
            get => _propertyValueOwnerBehavior.Hash;
            set => _propertyValueOwnerBehavior.Hash = value;
        }

        public bool Prefetched { get; set; }

        public IProperty TileImage => null;

        public IModelCollection<IContract> AllContracts => _propertyValueOwnerBehavior.AllContracts;

        public IModelCollection<IContract> RealizedContract => _propertyValueOwnerBehavior.RealizedContract;

        public IModelCollection<IContract> RealizedContracts => _propertyValueOwnerBehavior.RealizedContracts;

        public IModelCollection<IConcept> AutoAppointedConcepts =>
            Members.EnsureCalculatedCollectionMember(ref _autoAppointedConcepts, this, () => _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts(), (Func<IList<IPublisher>>)null).Collection;

        public IModelCollection<IAppointedFormula> AutoAppointedFormulas => GetEmptyCollection<IAppointedFormula>();

        public IModelCollection<IContractRealization> ContractRealization => _propertyValueOwnerBehavior.ContractRealization;

        public IModelCollection<IContractPropertySource> ContractPropertySource => _propertyValueOwnerBehavior.ContractPropertySource;

        public IModelCollection<IContractPropValue> ContractPropValueData => _propertyValueOwnerBehavior.ContractPropValueData;

        public IModelCollection<IContractPropertySource> DirectFormulaSource => _propertyValueOwnerBehavior.DirectFormulaSource;

        public IModelCollection<IConcept> InheritedConcepts => _propertyValueOwnerBehavior.InheritedConcepts;

        public IModelCollection<IOwnerFormula> OwnerFormulaData => _propertyValueOwnerBehavior.OwnerFormulaData;

        public IModelCollection<IPropertyImplementation> PropertyImplementationData => _propertyValueOwnerBehavior.PropertyImplementationData;

        public IModelCollection<IPropertyQualifier> PropertyQualifier => _propertyValueOwnerBehavior.PropertyQualifier;

        public IModelCollection<IOwnerScope> Scopes => GetEmptyCollection<IOwnerScope>();

        public IModelCollection<IDirectPropValue> DirectPropValueData => _propertyValueOwnerBehavior.DirectPropValueData;

        public IModelCollection<IPropertyDefinition> PropDef => _propertyValueOwnerBehavior.PropDef;

        public List<IProperty> Properties => _propertyValueOwnerBehavior.Properties;

        public List<IProperty> GetProperties(OwnerPropertiesOptions options = OwnerPropertiesOptions.Default) => _propertyValueOwnerBehavior.GetProperties(options);

        public IContractRealization RealizeContract(IContract contract) => _propertyValueOwnerBehavior.RealizeContract(contract);

        public bool DerealizeContract(IContract contract) => _propertyValueOwnerBehavior.DerealizeContract(contract);

        public bool CanRealizeContract(IContract contract) => _propertyValueOwnerBehavior.CanRealizeContract(contract);

        public bool CanDerealizeContract(IContract contract) => _propertyValueOwnerBehavior.CanDerealizeContract(contract);

        public IContractRealization EnsureRoleRealizedContract(IContract obj) => _propertyValueOwnerBehavior.EnsureRoleRealizedContract(obj);

        public IContractRealization GetRoleRealizedContract(IContract obj) => _propertyValueOwnerBehavior.GetRoleRealizedContract(obj);

        public bool RemoveRoleRealizedContract(IContract obj) => _propertyValueOwnerBehavior.RemoveRoleRealizedContract(obj);

        public IContractPropValue EnsureRoleContractPropertySource(IContractPropertySource obj) => _propertyValueOwnerBehavior.EnsureRoleContractPropertySource(obj);

        public IContractPropValue GetRoleContractPropertySource(IContractPropertySource obj) => _propertyValueOwnerBehavior.GetRoleContractPropertySource(obj);

        public bool RemoveRoleContractPropertySource(IContractPropertySource obj) => _propertyValueOwnerBehavior.RemoveRoleContractPropertySource(obj);

        public IOwnerFormula EnsureRoleDirectFormulaSource(IContractPropertySource obj) => _propertyValueOwnerBehavior.EnsureRoleDirectFormulaSource(obj);

        public IOwnerFormula GetRoleDirectFormulaSource(IContractPropertySource obj) => _propertyValueOwnerBehavior.GetRoleDirectFormulaSource(obj);

        public bool RemoveRoleDirectFormulaSource(IContractPropertySource obj) => _propertyValueOwnerBehavior.RemoveRoleDirectFormulaSource(obj);

        public IPropertyImplementation EnsureRolePropertyQualifier(IPropertyQualifier obj) => _propertyValueOwnerBehavior.EnsureRolePropertyQualifier(obj);

        public IPropertyImplementation GetRolePropertyQualifier(IPropertyQualifier obj) => _propertyValueOwnerBehavior.GetRolePropertyQualifier(obj);

        public bool RemoveRolePropertyQualifier(IPropertyQualifier obj) => _propertyValueOwnerBehavior.RemoveRolePropertyQualifier(obj);

        public IDirectPropValue EnsureRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.EnsureRolePropDef(obj);

        public IDirectPropValue GetRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.GetRolePropDef(obj);

        public bool RemoveRolePropDef(IPropertyDefinition obj) => _propertyValueOwnerBehavior.RemoveRolePropDef(obj);

        public IPropertyValue AssignPropertyValue(IPropertyDefinition propertyDefinition, IContract contract, IPropertyValueProxy proxy) =>
            _propertyValueOwnerBehavior.AssignPropertyValue(propertyDefinition, contract, proxy);

        public IOwnerProperties GetOwnerProperties(bool ignoreEvents) => _propertyValueOwnerBehavior.GetOwnerProperties(ignoreEvents);

        public IOwnerProperties GetOwnerProperties(OwnerPropertiesOptions options, bool ignoreEvents) => _propertyValueOwnerBehavior.GetOwnerProperties(options, ignoreEvents);

        public IPropertyValue GetPropertyValue(string propDefCode) => _propertyValueOwnerBehavior.GetPropertyValue(propDefCode);

        public IProperty GetProperty(string propDefCode, IContract contract, bool ignoreEvents) => _propertyValueOwnerBehavior.GetProperty(propDefCode, contract, ignoreEvents);

        public IProperty GetProperty(IPropertyQualifier qualifier, bool ignoreEvents) => _propertyValueOwnerBehavior.GetProperty(qualifier, ignoreEvents);

        public List<IProperty> GetAllSuitableProperties(IPropertyQualifier qualifier, OwnerPropertiesOptions options) => _propertyValueOwnerBehavior.GetAllSuitableProperties(qualifier, options);

        /// <summary>
        /// Дополнительные свойства правятся по тем же правам, что и сама заявка.
        /// </summary>
        public Right GetRightForPropertyByContractPropertySource(IContractPropertySource contractPropertySource) => new Right(true, CanEditAdditionalProperties);

        public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(IContractPropertySource contractPropertySource) =>
            new List<IPublisher> { new MemberProxy(this, nameof(CanEdit)) };

        public void SetProtection(byte protection) => _propertyValueOwnerBehavior.SetProtection(protection);

        public bool TryGetProtection(out byte protection) => _propertyValueOwnerBehavior.TryGetProtection(out protection);

        public byte GetProtection() => _propertyValueOwnerBehavior.GetProtection();

        public IEnumerable<IContract> GetAllContracts(IConceptAppointer conceptAppointer = null) => _propertyValueOwnerBehavior.GetAllContracts(conceptAppointer);

        public void ClonePropertyValue(IConceptPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.ClonePropertyValue(conceptPropertySource);

        public IAssignedPropValue GetAssignedPropValue(IPropertyQualifier propertyQualifier) => _propertyValueOwnerBehavior.GetAssignedPropValue(propertyQualifier);

        public void StaticAssign(IContractPropertySource contractPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.StaticAssign(contractPropertySource, propertyValue, measureUnit, contractRealization);

        public bool StaticAssignDirect(IConceptPropertySource conceptPropertySource, IPropertyValue propertyValue, IMeasureUnit measureUnit) =>
            _propertyValueOwnerBehavior.StaticAssignDirect(conceptPropertySource, propertyValue, measureUnit);

        public bool DeleteContractPropValueBy(IContractPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.DeleteContractPropValueBy(conceptPropertySource);

        public IEnumerable<IConcept> GetHighIndependentBuiltinConcepts() => _propertyValueOwnerBehavior.GetHighIndependentBuiltinConcepts();

        public bool Realizes(IContract contract) => _propertyValueOwnerBehavior.Realizes(contract);

        public void ClonePropertyValues(IContract contract) => _propertyValueOwnerBehavior.ClonePropertyValues(contract);

        public void StaticDelete(IContractPropertySource conceptPropertySource, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.StaticDelete(conceptPropertySource, contractRealization);

        public bool HasOriginImpl(IPropertyQualifier clonedPropertyQualifier) => _propertyValueOwnerBehavior.HasOriginImpl(clonedPropertyQualifier);

        public IPropertyImplementation CreateClonedPropertyImpl(IPropertyQualifier originPropertyQualifier, IPropertyOwner targetPropertyOwner, IPropertyQualifier clonedPropertyQualifier) =>
            _propertyValueOwnerBehavior.CreateClonedPropertyImpl(originPropertyQualifier, targetPropertyOwner, clonedPropertyQualifier);

        public bool IsValueValidByUniqueness(IContractPropertySource contractPropertySource, IPropertyValue propValue, IMeasureUnit measureUnit, IContractRealization contractRealization = null) =>
            _propertyValueOwnerBehavior.IsValueValidByUniqueness(contractPropertySource, propValue, measureUnit, contractRealization);

        public void StaticAssignLinked(IContractPropertySource contractPropertySource, IPropertyOwner destinationPropertyOwner) =>
            _propertyValueOwnerBehavior.StaticAssignLinked(contractPropertySource, destinationPropertyOwner);

        public void CopyPropertyValues(IPropertyOwner dstOwner) => _propertyValueOwnerBehavior.CopyPropertyValues(dstOwner);

        public void AddDynamicProperty(IContractPropertySource contractPropertySource) => _propertyValueOwnerBehavior.AddDynamicProperty(contractPropertySource);

        public IContractRealization GetContractRealization(IContract contract) => _propertyValueOwnerBehavior.GetManualContractRealization(contract);

        public ISet<IContract> GetRealizedContracts() => _propertyValueOwnerBehavior.GetRealizedContracts();

        public void StaticDeleteLinked(IContractPropertySource conceptPropertySource) => _propertyValueOwnerBehavior.StaticDeleteLinked(conceptPropertySource);

        /// <summary>
        /// Свойства концепта заявки отражаются в полях данных заявки.
        /// </summary>
        public void OnPropertyValueChanged(IPropertyValue oldPropertyValue, IPropertyValue newPropertyValue, IContract concept, IPropertyDefinition propDef)
        {
            if (ReferenceEquals(propDef, _registry.TicketNaturePropertyDefinition) && newPropertyValue != null)
            {
                Data.Nature = _registry.GetTicketNature(newPropertyValue);
            }
            else if (ReferenceEquals(propDef, _registry.TicketPriorityPropertyDefinition) && newPropertyValue != null)
            {
                Data.Priority = _registry.GetTicketPriority(newPropertyValue);
            }

            _registry.PropertiesModelRegistry.RegisterAutoModifiedObject(this);
        }

        #endregion

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Name):
                case nameof(Description):
                case nameof(Number):
                case nameof(Status):
                case nameof(Nature):
                case nameof(Priority):
                case nameof(PlannedDateOfCompletion):
                case nameof(DateOfStart):
                case nameof(DateOfCompletion):
                    OnPropertyChanged(memberName);
                    break;
            }
        }
    }
}
