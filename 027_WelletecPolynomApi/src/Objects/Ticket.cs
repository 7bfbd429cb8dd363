/*
 * Exposes a ticket's data and operations as typed members. Each property reads or writes a backing
 * field through the inherited RequestData and SendData helpers, keyed by a descriptor from
 * Meta.Ticket or from a shared interface descriptor. Each collection property comes from
 * EnsureManagedCollection. Operations such as revoking, subscribing, or managing properties and
 * contracts are forwarded to ProxyClient with this ticket, a method descriptor and the arguments.
 * The SetValue and GetValue overrides map a byte member index to the backing fields, consulting
 * the base class first, and are the path by which field values are written into and read out of
 * the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Metas;
namespace Welletec.Polynom.Api.Objects
{
    /// <summary>
    /// RequestData, SendData, EnsureManagedCollection, DeleteThis and the base SetValue/GetValue
    /// are called unqualified, so they come from the ApiObject chain; the members below only supply
    /// descriptors and backing fields to them.
    /// </summary>
    internal class Ticket : ApiObject, ITicket, IAbleToHaveChangeableName, IAbleToHaveName, IApiObject, IApiEntity, System.ComponentModel.INotifyPropertyChanged, IAbleToHaveDescription, ITicketMessagesOwner, IDeleteableApiObject, IFilesOwner, IPropertyOwner, IPropertyValueOwner, IAbleToHaveId, IToastPublisher
    {
        #region constructors

        
        /// <summary>
        /// _description is built once here, bound to this ticket and the description descriptor.
        /// Later code only changes its InnerValue, so every IRtfString handed out by Description is
        /// this same instance.
        /// </summary>
        public Ticket(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) 
        {
            _description = new RtfString(this, Meta.Ticket, Meta.IntfAbleToHaveDescription.Description);
        }
        
        #endregion

        #region Privates
        
        /// <summary>
        /// Unlike the other collections, commands are held as a plain list that SetValue builds,
        /// not as a ManagedApiCollection.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IBusinessProcessCommand> _commands;
        
        /// <summary>
        /// Each scalar field backs the property of the same name; it is filled by SetValue and
        /// passed by ref to RequestData or SendData.
        /// </summary>
        private IImagePropertyValue _tileImage;
        private string _name;
        private RtfString _description;
        private TicketStatus _status;
        private TicketPriority _priority;
        private IUser _creator;
        private IUser _currentAccountableUser;
        private System.DateTime _dateOfCreation;
        private System.DateTime _dateOfCompletion;
        private System.DateTime _dateOfStart;
        private System.DateTime _plannedDateOfCompletion;
        private string _number;
        private bool _canEditStructureItemLocation;
        private string _structureItemLocation;
        private bool _canComment;
        private bool _canEditAdditionalProperties;
        private bool _canEditName;
        private bool _canEditDescription;
        private bool _canEditNumber;
        private bool _canEditPlannedDateOfCompletion;
        private bool _canEditObjectLocation;
        private string _objectLocation;
        private bool _canEditNature;
        private TicketNature _nature;
        private bool _canEditPriority;
        private bool _canEditCurrentAccountableUser;
        private bool _canDelete;
        private bool _canEditAttachments;
        /// <summary>
        /// The ManagedApiCollection fields start null and are only passed by ref to
        /// EnsureManagedCollection; SetValue never assigns them.
        /// </summary>
        private ManagedApiCollection _businessProcessDisplayItems;
        private ManagedApiCollection _messages;
        private ManagedApiCollection _comments;
        private ManagedApiCollection _systemEvents;
        private ManagedApiCollection _files;
        private System.Guid _id;
        private ManagedApiCollection _allContracts;
        private ManagedApiCollection _inheritedConcepts;
        private ManagedApiCollection _autoAppointedConcepts;
        private ManagedApiCollection _properties;
        private ManagedApiCollection _scopes;
        private ManagedApiCollection _realizedContracts;
        private bool _canAddApprovementStage;
        private bool _canRevoke;
        private bool _isUnread;
        private ITicket _ownerTicket;
        private bool _isSubscribedByCurrentUser;
        #endregion Privates;

        #region Properties

        /// <summary>
        /// Members defined on Ticket pass their descriptor alone. Members coming from an interface,
        /// such as TileImage below, also pass Meta.Ticket as the owning type.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IBusinessProcessCommand> Commands => RequestData(Meta.Ticket.Commands, ref _commands);
        public IImagePropertyValue TileImage => RequestData(Meta.Ticket, Meta.IntfPropertyOwner.TileImage, ref _tileImage);
        public string Name
        {
            get => RequestData(Meta.Ticket, Meta.IntfAbleToHaveChangeableName.Name, ref _name);
            // The setter hands SendData the same descriptor pair and field as the getter, plus the
            // new value.
            set => SendData(Meta.Ticket, Meta.IntfAbleToHaveChangeableName.Name, ref _name, value);
        }
        
        public IRtfString Description
        {
			get
            {
                // RequestData is given InnerValue by ref, so the wrapper's text is refreshed in
                // place before the shared wrapper is returned. The property has no setter; the
                // text changes only through SetValue.
                RequestData(Meta.Ticket, Meta.IntfAbleToHaveDescription.Description, ref _description.InnerValue);
                return _description;
            }
        }
            
        /// <summary>
        /// Status has no setter here; only SetValue assigns _status.
        /// </summary>
        public TicketStatus Status => RequestData(Meta.Ticket.Status, ref _status);

        public TicketPriority Priority
        {
            get => RequestData(Meta.Ticket.Priority, ref _priority);
            // GetValue later hands this field back as a byte, not as the enum.
            set => SendData(Meta.Ticket.Priority, ref _priority, value);
        }

        public IUser Creator => RequestData(Meta.Ticket.Creator, ref _creator);

        /// <summary>
        /// There is no setter. The accountable user is changed through SetCurrentAccountableUser,
        /// which also takes a comment.
        /// </summary>
        public IUser CurrentAccountableUser => RequestData(Meta.Ticket.CurrentAccountableUser, ref _currentAccountableUser);

        public System.DateTime DateOfCreation => RequestData(Meta.Ticket.DateOfCreation, ref _dateOfCreation);

        public System.DateTime DateOfCompletion => RequestData(Meta.Ticket.DateOfCompletion, ref _dateOfCompletion);

        public System.DateTime DateOfStart => RequestData(Meta.Ticket.DateOfStart, ref _dateOfStart);

        public System.DateTime PlannedDateOfCompletion
        {
            get => RequestData(Meta.Ticket.PlannedDateOfCompletion, ref _plannedDateOfCompletion);
            set => SendData(Meta.Ticket.PlannedDateOfCompletion, ref _plannedDateOfCompletion, value);
        }

        public string Number
        {
            get => RequestData(Meta.Ticket.Number, ref _number);
            set => SendData(Meta.Ticket.Number, ref _number, value);
        }

        public bool CanEditStructureItemLocation => RequestData(Meta.Ticket.CanEditStructureItemLocation, ref _canEditStructureItemLocation);

        /// <summary>
        /// Read-only. It is changed through SetStructureItemLocation, whose flags can also reset
        /// executors and approvers.
        /// </summary>
        public string StructureItemLocation => RequestData(Meta.Ticket.StructureItemLocation, ref _structureItemLocation);

        /// <summary>
        /// CanComment belongs to the ticket messages owner interface, so it is keyed by that
        /// descriptor together with Meta.Ticket.
        /// </summary>
        public bool CanComment => RequestData(Meta.Ticket, Meta.IntfTicketMessagesOwner.CanComment, ref _canComment);

        public bool CanEditAdditionalProperties => RequestData(Meta.Ticket.CanEditAdditionalProperties, ref _canEditAdditionalProperties);

        /// <summary>
        /// The CanEdit flags are exposed for callers to check. The setters in this class call
        /// SendData without reading them.
        /// </summary>
        public bool CanEditName => RequestData(Meta.Ticket.CanEditName, ref _canEditName);

        public bool CanEditDescription => RequestData(Meta.Ticket.CanEditDescription, ref _canEditDescription);

        public bool CanEditNumber => RequestData(Meta.Ticket.CanEditNumber, ref _canEditNumber);

        public bool CanEditPlannedDateOfCompletion => RequestData(Meta.Ticket.CanEditPlannedDateOfCompletion, ref _canEditPlannedDateOfCompletion);

        public bool CanEditObjectLocation => RequestData(Meta.Ticket.CanEditObjectLocation, ref _canEditObjectLocation);

        /// <summary>
        /// Read-only. It is changed through SetObjectLocation, which takes a comment.
        /// </summary>
        public string ObjectLocation => RequestData(Meta.Ticket.ObjectLocation, ref _objectLocation);

        public bool CanEditNature => RequestData(Meta.Ticket.CanEditNature, ref _canEditNature);

        public TicketNature Nature
        {
            get => RequestData(Meta.Ticket.Nature, ref _nature);
            set => SendData(Meta.Ticket.Nature, ref _nature, value);
        }

        public bool CanEditPriority => RequestData(Meta.Ticket.CanEditPriority, ref _canEditPriority);

        public bool CanEditCurrentAccountableUser => RequestData(Meta.Ticket.CanEditCurrentAccountableUser, ref _canEditCurrentAccountableUser);

        public bool CanDelete => RequestData(Meta.Ticket.CanDelete, ref _canDelete);

        public bool CanEditAttachments => RequestData(Meta.Ticket.CanEditAttachments, ref _canEditAttachments);

        /// <summary>
        /// EnsureManagedCollection takes only the member descriptor and the field by ref, even for
        /// interface members; the owning type is not passed here.
        /// </summary>
        public IApiReadOnlyCollection<IBusinessProcessDisplayItem> BusinessProcessDisplayItems => EnsureManagedCollection<IBusinessProcessDisplayItem>(Meta.Ticket.BusinessProcessDisplayItems, ref _businessProcessDisplayItems);

        /// <summary>
        /// Messages, Comments and SystemEvents all yield ITicketMessage. Messages is keyed by the
        /// messages-owner interface descriptor, while the other two use Ticket's own descriptors.
        /// </summary>
        public IApiReadOnlyCollection<ITicketMessage> Messages => EnsureManagedCollection<ITicketMessage>(Meta.IntfTicketMessagesOwner.Messages, ref _messages);

        public IApiReadOnlyCollection<ITicketMessage> Comments => EnsureManagedCollection<ITicketMessage>(Meta.Ticket.Comments, ref _comments);
        
        /// <summary>
        /// Системные события, относящиеся к обращению
        /// </summary>
        public IApiReadOnlyCollection<ITicketMessage> SystemEvents => EnsureManagedCollection<ITicketMessage>(Meta.Ticket.SystemEvents, ref _systemEvents);

        /// <summary>
        /// New files are added through CreateFile, not through this read-only collection.
        /// </summary>
        public IApiReadOnlyCollection<IFile> Files => EnsureManagedCollection<IFile>(Meta.IntfFilesOwner.Files, ref _files);

        public System.Guid Id => RequestData(Meta.Ticket, Meta.IntfAbleToHaveId.Id, ref _id);

        /// <summary>
        /// AllContracts, InheritedConcepts, AutoAppointedConcepts, Properties, Scopes and
        /// RealizedContracts all use property-owner interface descriptors.
        /// </summary>
        public IApiReadOnlyCollection<IContract> AllContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.AllContracts, ref _allContracts);

        public IApiReadOnlyCollection<IConcept> InheritedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.InheritedConcepts, ref _inheritedConcepts);

        public IApiReadOnlyCollection<IConcept> AutoAppointedConcepts => EnsureManagedCollection<IConcept>(Meta.IntfPropertyOwner.AutoAppointedConcepts, ref _autoAppointedConcepts);

        public IApiReadOnlyCollection<IProperty> Properties => EnsureManagedCollection<IProperty>(Meta.IntfPropertyOwner.Properties, ref _properties);

        public IApiReadOnlyCollection<IPropertyOwnerScope> Scopes => EnsureManagedCollection<IPropertyOwnerScope>(Meta.IntfPropertyOwner.Scopes, ref _scopes);

        public IApiReadOnlyCollection<IContract> RealizedContracts => EnsureManagedCollection<IContract>(Meta.IntfPropertyOwner.RealizedContracts, ref _realizedContracts);

        /// <summary>
        /// Exposed for callers to check before calling AddApprovementStage.
        /// </summary>
        public bool CanAddApprovementStage => RequestData(Meta.Ticket.CanAddApprovementStage, ref _canAddApprovementStage);

        public bool CanRevoke => RequestData(Meta.Ticket.CanRevoke, ref _canRevoke);

        /// <summary>
        /// Проверяет непрочитанность обращения
        /// </summary>
        public bool IsUnread
        {
            get => RequestData(Meta.Ticket.IsUnread, ref _isUnread);
            // Writes the current user's unread flag; SetIsUnreadFor sets the flag for a given user
            // through ProxyClient instead.
            set => SendData(Meta.Ticket.IsUnread, ref _isUnread, value);
        }

        /// <summary>
        /// Typed as ITicket and keyed by the messages-owner interface descriptor together with
        /// Meta.Ticket.
        /// </summary>
        public ITicket OwnerTicket => RequestData(Meta.Ticket, Meta.IntfTicketMessagesOwner.OwnerTicket, ref _ownerTicket);

        /// <summary>
        /// Проверяет, отслеживает ли текущий пользователь обращение
        /// </summary>
        public bool IsSubscribedByCurrentUser
        {
            get => RequestData(Meta.Ticket.IsSubscribedByCurrentUser, ref _isSubscribedByCurrentUser);
            // Writes the current user's subscription flag; AddSubscriber and RemoveSubscriber act
            // on a given user instead.
            set => SendData(Meta.Ticket.IsSubscribedByCurrentUser, ref _isSubscribedByCurrentUser, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// For the ProxyClient calls below, the first generic argument is the result type and the
        /// second is ITicket. The call takes this ticket, a method descriptor, and then the
        /// arguments in the order the descriptor name lists them.
        /// </summary>
        public Protection GetProtection() => ProxyClient.Execute<Protection, ITicket>(this, Meta.IntfPropertyOwner.GetProtection);
        /// <summary>
        /// options is sent as an int. This overload has no default, unlike the options-only
        /// overload further down.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(IBaseGroup contextGroup, PropertyCollectionOptions options) => ProxyClient.ExecuteCollection<IProperty, ITicket>(this, Meta.IntfPropertyOwner.GetPropertiesByContextGroupAndOptions, contextGroup, (int)options);
        /// <summary>
        /// When options is omitted, PropertyCollectionOptions.Default is sent, cast to int.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetPropertiesOnlyFromContextGroup(IBaseGroup contextGroup, PropertyCollectionOptions options = PropertyCollectionOptions.Default) => ProxyClient.ExecuteCollection<IProperty, ITicket>(this, Meta.IntfPropertyOwner.GetPropertiesOnlyFromContextGroupByContextGroupAndOptions, contextGroup, (int)options);
        public void CreateOwnProperty(IPropertyDefinition propertyDefinition) => ProxyClient.Execute(this, Meta.IntfPropertyOwner.CreateOwnPropertyByPropertyDefinition, propertyDefinition);
        /// <summary>
        /// A sequence goes through ExecuteWithCollection rather than Execute; the element type is
        /// the second generic argument.
        /// </summary>
        public void CreateOwnProperties(IEnumerable<IPropertyDefinition> propertyDefinitions) => ProxyClient.ExecuteWithCollection<ITicket, IPropertyDefinition>(this, Meta.IntfPropertyOwner.CreateOwnPropertiesByPropertyDefinitions, propertyDefinitions);
        /// <summary>
        /// The boolean result is whatever ProxyClient returns for this descriptor.
        /// </summary>
        public bool DeleteOwnProperty(IPropertyDefinition propertyDefinition) => ProxyClient.Execute<bool, ITicket>(this, Meta.IntfPropertyOwner.DeleteOwnPropertyByPropertyDefinition, propertyDefinition);
        /// <summary>
        /// Delegates to the definition itself, passing this ticket as the owner, instead of calling
        /// ProxyClient.
        /// </summary>
        public IPropertyValue AssignPropertyValue(IPropertyDefinition definition, IContract contract, IPropertyValueData data) => definition.AssignPropertyValue(this, contract, data);
        /// <summary>
        /// Takes no arguments and returns nothing.
        /// </summary>
        public void Evaluate() => ProxyClient.Execute(this, Meta.IntfPropertyOwner.Evaluate);
        /// <summary>
        /// valueData is converted with PropertyValue.GetApiPropValueDataSerialize before sending,
        /// while definition and contract are passed as they are.
        /// </summary>
        public bool IsValueValidByUniqueness(IPropertyDefinition definition, IContract contract, IPropertyValueData valueData) => ProxyClient.Execute<bool, ITicket>(this, Meta.IntfPropertyOwner.IsValueValidByUniquenessByDefinitionAndContractAndValueData, definition, contract, PropertyValue.GetApiPropValueDataSerialize(valueData));
        /// <summary>
        /// id defaults to null and is forwarded even then, so the call always carries three
        /// arguments.
        /// </summary>
        public IFile CreateFile(string name, byte[] body, Guid? id = null) => ProxyClient.Execute<IFile, ITicket>(this, Meta.IntfFilesOwner.CreateFileByNameAndBodyAndId, name, body, id);
        /// <summary>
        /// CanRealizeContract, CanDerealizeContract and Realizes further down are the matching
        /// queries.
        /// </summary>
        public IContractRealization RealizeContract(IContract contract) => ProxyClient.Execute<IContractRealization, ITicket>(this, Meta.IntfPropertyOwner.RealizeContractByContract, contract);
        /// <summary>
        /// Derealize contract
        /// </summary>
        public bool DerealizeContract(IContract contract) => ProxyClient.Execute<bool, ITicket>(this, Meta.IntfPropertyOwner.DerealizeContractByContract, contract);
        /// <summary>
        /// Sends the contract property source unchanged, with no result.
        /// </summary>
        public void AddDynamicProperty(IContractPropertySource contractPropertySource) => ProxyClient.Execute(this, Meta.IntfPropertyOwner.AddDynamicPropertyByContractPropertySource, contractPropertySource);
        /// <summary>
        /// Takes the new user together with a comment; this is the write path for
        /// CurrentAccountableUser.
        /// </summary>
        public void SetCurrentAccountableUser(IUser value, string comment) => ProxyClient.Execute(this, Meta.Ticket.SetCurrentAccountableUserByValueAndComment, value, comment);
        /// <summary>
        /// This is the write path for ObjectLocation and carries a comment.
        /// </summary>
        public void SetObjectLocation(string newObjectLocation, string comment) => ProxyClient.Execute(this, Meta.Ticket.SetObjectLocationByNewObjectLocationAndComment, newObjectLocation, comment);
        /// <summary>
        /// Sends only the message text and returns nothing.
        /// </summary>
        public void ReportToAdministrator(string reportMessage) => ProxyClient.Execute(this, Meta.Ticket.ReportToAdministratorByReportMessage, reportMessage);
        /// <summary>
        /// All four arguments are forwarded in order; the two flags choose whether executors and
        /// approvers are reset along with the location.
        /// </summary>
        public void SetStructureItemLocation(string newStructureItemLocation, string comment, bool isNeededToResetExecutors, bool isNeededToResetApprovers) => ProxyClient.Execute(this, Meta.Ticket.SetStructureItemLocationByNewStructureItemLocationAndCommentAndIsNeededToResetExecutorsAndIsNeededToResetApprovers, newStructureItemLocation, comment, isNeededToResetExecutors, isNeededToResetApprovers);
        /// <summary>
        /// Takes no arguments; CanAddApprovementStage reports whether this is expected to be
        /// allowed.
        /// </summary>
        public void AddApprovementStage() => ProxyClient.Execute(this, Meta.Ticket.AddApprovementStage);

        /// <summary>
        /// A call to GetProperties() with no arguments resolves to this overload and sends Default
        /// as an int.
        /// </summary>
        public IApiReadOnlyCollection<IProperty> GetProperties(PropertyCollectionOptions options = PropertyCollectionOptions.Default) => ProxyClient.ExecuteCollection<IProperty, ITicket>(this, Meta.IntfPropertyOwner.GetPropertiesByOptions, (int)options);
        public bool CanRealizeContract(IContract contract) => ProxyClient.Execute<bool, ITicket>(this, Meta.IntfPropertyOwner.CanRealizeContractByContract, contract);
        public bool CanDerealizeContract(IContract contract) => ProxyClient.Execute<bool, ITicket>(this, Meta.IntfPropertyOwner.CanDerealizeContractByContract, contract);
        public bool Realizes(IContract contract) => ProxyClient.Execute<bool, ITicket>(this, Meta.IntfPropertyOwner.RealizesByContract, contract);
        /// <summary>
        /// Looks up a value by property definition code and returns it as IPropertyValue.
        /// </summary>
        public IPropertyValue GetPropertyValue(string propDefCode) => ProxyClient.Execute<IPropertyValue, ITicket>(this, Meta.IntfPropertyOwner.GetPropertyValueByPropDefCode, propDefCode);
        /// <summary>
        /// contract defaults to null and ignoreEvents to false; both are always sent along with the
        /// code.
        /// </summary>
        public IProperty GetProperty(string propDefCode, IContract contract = null, bool ignoreEvents = false) => ProxyClient.Execute<IProperty, ITicket>(this, Meta.IntfPropertyOwner.GetPropertyByPropDefCodeAndContractAndIgnoreEvents, propDefCode, contract, ignoreEvents);
        /// <summary>
        /// This overload identifies the property by a qualifier instead of a code and contract.
        /// </summary>
        public IProperty GetProperty(IPropertyQualifier propertyQualifier, bool ignoreEvents = false) => ProxyClient.Execute<IProperty, ITicket>(this, Meta.IntfPropertyOwner.GetPropertyByPropertyQualifierAndIgnoreEvents, propertyQualifier, ignoreEvents);
        /// <summary>
        /// Returns the realization of the given contract for this ticket.
        /// </summary>
        public IContractRealization GetContractRealization(IContract contract) => ProxyClient.Execute<IContractRealization, ITicket>(this, Meta.IntfPropertyOwner.GetContractRealizationByContract, contract);
        /// <summary>
        /// Goes through the messages-owner interface descriptor and returns the created message.
        /// </summary>
        public ITicketMessage CreateComment(string body) => ProxyClient.Execute<ITicketMessage, ITicket>(this, Meta.IntfTicketMessagesOwner.CreateCommentByBody, body);
        /// <summary>
        /// Отмена обращения.
        /// </summary>
        /// <param name="comment">Комментарий</param>
        public void Revoke(string comment) => ProxyClient.Execute(this, Meta.Ticket.RevokeByComment, comment);
        /// <summary>
        /// Добавление подписчика обращения
        /// </summary>
        /// <param name="user">Пользователь</param>
        public void AddSubscriber(IUser user) => ProxyClient.Execute(this, Meta.Ticket.AddSubscriberByUser, user);

        /// <summary>
        /// Удаление (отписка) подписчика обращения
        /// </summary>
        /// <param name="user">Пользователь</param>
        public void RemoveSubscriber(IUser user) => ProxyClient.Execute(this, Meta.Ticket.RemoveSubscriberByUser, user);

        /// <summary>
        /// Проверяет отслеживает ли пользователь обращение
        /// </summary>
        /// <param name="user">Пользователь</param>
        public bool IsSubscribedByUser(IUser user) => ProxyClient.Execute<bool, ITicket>(this, Meta.Ticket.IsSubscribedByUserByUser, user);

        /// <summary>
        /// Устанавливает признак признак непрочитанности 
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="value">Признак непрочитанности обращения для указанного пользователя</param>
        public void SetIsUnreadFor(IUser user, bool value) => ProxyClient.Execute(this, Meta.Ticket.SetIsUnreadForByUserAndValue, user, value);

        /// <summary>
        /// Признак непрочитанности обращения для указанного пользователя 
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>Признак непрочитанности обращения для указанного пользователя</returns>
        public bool IsUnreadFor(IUser user) => ProxyClient.Execute<bool, ITicket>(this, Meta.Ticket.IsUnreadForByUser, user);

        /// <summary>
        /// Deletion is handled by the inherited DeleteThis; CanDelete reports whether it is
        /// expected to succeed.
        /// </summary>
        public void Delete() => DeleteThis();
        
        #endregion Methods

        #region EnumGetSet

        /// <summary>
        /// Receives a member index and a boxed value. It tests each descriptor in turn and stops at
        /// the first match. For example, an index matching Meta.Ticket.Status stores
        /// (TicketStatus)value in _status and returns true without testing any later descriptor.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            // An index the base class claims never reaches the ticket fields below.
            if (base.SetValue(index, value)) return true;

            if (Meta.Ticket.Commands.Match(index))
            {
                // ToList forces every element through Cast here. An element that is not an
                // IBusinessProcessCommand throws InvalidCastException during SetValue, and a null
                // array makes Cast throw ArgumentNullException.
                _commands = ((IApiObject[])value).Cast<IBusinessProcessCommand>().ToList();
                return true;
            }

            // Interface descriptors are matched with Meta.Ticket as well, the same pair the
            // getters use.
            if (Meta.IntfPropertyOwner.TileImage.Match(Meta.Ticket, index))
            {
                _tileImage = (IImagePropertyValue)value;
                return true;
            }

            if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Ticket, index))
            { 
                _name = (string)value;
                return true;
            }

            if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Ticket, index)) 
            { 
                // Only InnerValue is replaced, so the wrapper created in the constructor stays the
                // one Description returns.
                _description.InnerValue = (string)value; 
                return true; 
            }                           

            if (Meta.Ticket.Status.Match(index))
            { 
                // Unboxing into an enum needs a value boxed as a compatible type; otherwise
                // InvalidCastException is thrown.
                _status = (TicketStatus)value;
                return true;
            }
                            
            if (Meta.Ticket.Priority.Match(index))
            { 
                _priority = (TicketPriority)value; 
                return true; 
            }
            if (Meta.Ticket.Creator.Match(index)) 
            { 
                // Reference-typed casts such as IUser accept null and store it.
                _creator = (IUser)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CurrentAccountableUser.Match(index)) 
            { 
                _currentAccountableUser = (IUser)value; 
                return true; 
            }
                            
            if (Meta.Ticket.DateOfCreation.Match(index)) 
            { 
                // Unboxing null into DateTime, bool, Guid or an enum throws
                // NullReferenceException, so these members need a non-null value.
                _dateOfCreation = (System.DateTime)value; 
                return true; 
            }
                            
            if (Meta.Ticket.DateOfCompletion.Match(index)) 
            { 
                _dateOfCompletion = (System.DateTime)value; 
                return true; 
            }
                            
            if (Meta.Ticket.DateOfStart.Match(index)) 
            { 
                _dateOfStart = (System.DateTime)value; 
                return true; 
            }
                            
            if (Meta.Ticket.PlannedDateOfCompletion.Match(index)) 
            { 
                _plannedDateOfCompletion = (System.DateTime)value; 
                return true; 
            }
                            
            if (Meta.Ticket.Number.Match(index)) 
            {
                _number = (string)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditStructureItemLocation.Match(index)) 
            { 
                // Each CanEdit flag is a plain bool copy with no further processing.
                _canEditStructureItemLocation = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.StructureItemLocation.Match(index)) 
            { 
                _structureItemLocation = (string)value; 
                return true; 
            }
                            
            if (Meta.IntfTicketMessagesOwner.CanComment.Match(Meta.Ticket, index)) 
            {
                _canComment = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditAdditionalProperties.Match(index)) 
            { 
                _canEditAdditionalProperties = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditName.Match(index)) 
            { 
                _canEditName = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditDescription.Match(index)) 
            { 
                _canEditDescription = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditNumber.Match(index)) 
            { 
                _canEditNumber = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditPlannedDateOfCompletion.Match(index)) 
            { 
                _canEditPlannedDateOfCompletion = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditObjectLocation.Match(index)) 
            { 
                _canEditObjectLocation = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.ObjectLocation.Match(index)) 
            { 
                _objectLocation = (string)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditNature.Match(index)) 
            { 
                _canEditNature = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.Nature.Match(index)) 
            { 
                _nature = (TicketNature)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditPriority.Match(index)) 
            { 
                _canEditPriority = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditCurrentAccountableUser.Match(index)) 
            { 
                _canEditCurrentAccountableUser = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanDelete.Match(index)) 
            { 
                _canDelete = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanEditAttachments.Match(index)) 
            { 
                _canEditAttachments = (bool)value; 
                return true; 
            }
                            
            if (Meta.IntfAbleToHaveId.Id.Match(Meta.Ticket, index)) 
            { 
                // Id is unboxed as a Guid; any other boxed type throws.
                _id = (System.Guid)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanAddApprovementStage.Match(index)) 
            { 
                _canAddApprovementStage = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.CanRevoke.Match(index)) 
            { 
                _canRevoke = (bool)value; 
                return true; 
            }
                            
            if (Meta.Ticket.IsUnread.Match(index)) 
            { 
                _isUnread = (bool)value; 
                return true; 
            }
                            
            if (Meta.IntfTicketMessagesOwner.OwnerTicket.Match(Meta.Ticket, index)) 
            { 
                // The owning ticket is stored as given, and null is allowed.
                _ownerTicket = (ITicket)value; 
                return true; 
            }
                            
            if (Meta.Ticket.IsSubscribedByCurrentUser.Match(index)) 
            { 
                _isSubscribedByCurrentUser = (bool)value; 
                return true; 
            }
            // Reached when no descriptor matched; no field has been changed.
            return false;
        }

        /// <summary>
        /// Covers only the seven members with setters plus Description. For example, an index for
        /// Status or Creator returns false unless base.GetValue claimed it.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
        	// base.GetValue assigns the out value first; if it returns false, that value stays in
        	// place until a match below overwrites it.
        	if (base.GetValue(index, out value)) return true;
	        
        	if (Meta.IntfAbleToHaveChangeableName.Name.Match(Meta.Ticket, index)) 
        	{ 
        		value = _name; 
        		return true; 
        	}
	                    
        	if (Meta.IntfAbleToHaveDescription.Description.Match(Meta.Ticket, index)) 
        	{ 
        		// Returns the raw string inside the wrapper, not the RtfString itself.
        		value = _description.InnerValue; 
        		return true;
        	}
                    
        	if (Meta.Ticket.Priority.Match(index)) 
        	{ 
        		// Priority goes out as a byte cast of the enum, while SetValue takes it in as
        		// TicketPriority.
        		value = (byte)_priority;
        		return true; 
        	}
                    
        	if (Meta.Ticket.PlannedDateOfCompletion.Match(index)) 
        	{ 
        		value = _plannedDateOfCompletion; 
        		return true; 
        	}
                    
        	if (Meta.Ticket.Number.Match(index)) 
        	{ 
        		value = _number; 
        		return true; 
        	}
                    
        	if (Meta.Ticket.Nature.Match(index)) 
        	{ 
        		// Nature is handled like Priority: it is sent as a byte cast of the enum.
        		value = (byte)_nature;
        		return true; 
        	}
                    
        	if (Meta.Ticket.IsUnread.Match(index)) 
        	{ 
        		value = _isUnread; 
        		return true; 
        	}
                    
        	if (Meta.Ticket.IsSubscribedByCurrentUser.Match(index)) 
        	{ 
        		value = _isSubscribedByCurrentUser; 
        		return true; 
        	}

            // No ticket member matched, so value keeps whatever base.GetValue assigned.
            return false;
        }

        #endregion
	}
}
