/*
 * Exposes a wrapped ticket message to the API by mapping the metadata's numeric member indexes to
 * reads, writes, operations and collections on the underlying ITicketMessage. Each override first
 * lets the base class try the index and runs its own checks only when the base returns false, so
 * members the base handles take precedence. Property changes reported by the wrapped object arrive
 * as names and are turned into queued property events carrying the matching metadata descriptor.
 * Members holding other model objects are converted with ObjectManager.GetApiObjectData before
 * they leave this class.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects
{
    /// <summary>TicketMessageImpl.</summary>
    internal class TicketMessageImpl : ModelObjectImpl, ITicketMessageImpl
    {
        /// <summary>
        /// The same wrapped instance goes to the base constructor and into TicketMessage, so base
        /// handling and this class act on one object.
        /// </summary>
        internal TicketMessageImpl(ObjectManager objectManager, ITicketMessage fullMdmTicketMessage) : base(objectManager, Meta.TicketMessage, fullMdmTicketMessage, true)
        {
            this.TicketMessage = fullMdmTicketMessage;
        }

        /// <summary>Обертываемый объект.</summary>
        public ITicketMessage TicketMessage { get; }

        #region ITicketMessageImpl Members

        /// <summary>
        /// This property and TicketMessagesOwner both return the wrapped message itself, viewed
        /// through two interfaces, so deletion and comment ownership act directly on it.
        /// </summary>
        public IDeleteableApiObject DeleteableApiObject => this.TicketMessage;

        public ITicketMessagesOwner TicketMessagesOwner => this.TicketMessage;

        /// <summary>
        /// The base runs first, then the switch maps the reported name to a descriptor; names with
        /// no case are ignored here and queue no event.
        /// </summary>
        protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
        {
            base.ProcessPropertyChangedEvent(publisher, propertyName);

            switch (propertyName)
            {
                case nameof(TicketMessage.CanEdit):
                    EnqueuePropertyEvent(Meta.TicketMessage.CanEdit);
                    break;
                case nameof(TicketMessage.Owner):
                    EnqueuePropertyEvent(Meta.TicketMessage.Owner);
                    break;
                case nameof(TicketMessage.Header):
                    EnqueuePropertyEvent(Meta.TicketMessage.Header);
                    break;
                case nameof(TicketMessage.HeaderStored):
                    EnqueuePropertyEvent(Meta.TicketMessage.HeaderStored);
                    break;
                case nameof(TicketMessage.Body):
                    EnqueuePropertyEvent(Meta.TicketMessage.Body);
                    break;
                case nameof(TicketMessage.IsEdited):
                    EnqueuePropertyEvent(Meta.TicketMessage.IsEdited);
                    break;
                case nameof(TicketMessage.DateOfCreation):
                    EnqueuePropertyEvent(Meta.TicketMessage.DateOfCreation);
                    break;
                case nameof(TicketMessage.Author):
                    EnqueuePropertyEvent(Meta.TicketMessage.Author);
                    break;
                // CanComment and OwnerTicket belong to ITicketMessagesOwner, so their event pairs
                // the TicketMessage type with the interface member descriptor instead of using a
                // member of Meta.TicketMessage alone.
                case nameof(ITicketMessagesOwner.CanComment):
                    EnqueuePropertyEvent(Meta.TicketMessage, Meta.IntfTicketMessagesOwner.CanComment);
                    break;
                case nameof(TicketMessage.MessageType):
                    EnqueuePropertyEvent(Meta.TicketMessage.MessageType);
                    break;
                case nameof(ITicketMessagesOwner.OwnerTicket):
                    EnqueuePropertyEvent(Meta.TicketMessage, Meta.IntfTicketMessagesOwner.OwnerTicket);
                    break;
            }
        }
        #endregion ITicketMessageImpl Members

        #region ModelObjectImpl Members

        /// <summary>
        /// Returns true when this class or its base handled the operation at this index, false when
        /// no operation matched.
        /// </summary>
        public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
        {
            if (base.ExecuteOperation(operationImpl, index))
                return true;

            #region ITicketMessagesOwnerImpl Members

            if (Meta.IntfTicketMessagesOwner.CreateCommentByBody.Match(index))
            {
                // Parameter 0 is the comment text; the new comment returned by CreateComment is
                // converted to API object data before being returned.
                var body = operationImpl.GetParam<string>(0);
                return operationImpl.ReturnResult(this.ObjectManager.GetApiObjectData(this.TicketMessage.CreateComment(body)));
            }

            #endregion ITicketMessagesOwnerImpl Members

            #region IDeleteableApiObjectImpl Members

            if (Meta.IntfDeleteableApiObject.Delete.Match(index))
            {
                // Delete produces no value, so the operation completes through ReturnVoid.
                this.TicketMessage.Delete();
                return operationImpl.ReturnVoid();
            }

            #endregion IDeleteableApiObjectImpl Members

            return false;
        }

        /// <summary>
        /// Only the Messages member is served here; its result is whether the new collection
        /// wrapper reports itself alive.
        /// </summary>
        public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
        {
            if (base.GetMemberCollection(operationImpl, index, collectionId))
                return true;

            #region ITicketMessagesOwnerImpl Members

            if (Meta.IntfTicketMessagesOwner.Messages.Match(index))
            {

                // A fresh CollectionImpl is built over the wrapped message's Messages for each
                // request, tagged with the caller's collection identifier.
                return new Collections.CollectionImpl(this.ObjectManager,
                                                     this.ObjectManager.PropertiesModelRegistry,
                                                     this,
                                                     this.TicketMessage.Messages,
                                                     collectionId).IsAlive();
            }

            #endregion ITicketMessagesOwnerImpl Members


            return false;
        }

        /// <summary>
        /// Each branch matches one metadata index, stores the value in the out parameter and
        /// returns true; false leaves the base's value in place and means the index is unknown
        /// here.
        /// </summary>
        protected override bool GetValue(byte index, out object value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.TicketMessage.CanEdit.Match(index))
            {
                value = this.TicketMessage.CanEdit;
                return true;
            }

            if (Meta.TicketMessage.Owner.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.TicketMessage.Owner);
                return true;
            }

            if (Meta.TicketMessage.Header.Match(index))
            {
                value = this.TicketMessage.Header;
                return true;
            }

            if (Meta.TicketMessage.HeaderStored.Match(index))
            {
                value = this.TicketMessage.HeaderStored;
                return true;
            }

            if (Meta.TicketMessage.Body.Match(index))
            {
                // Body is read by the key "Body" through GetWrapperValue rather than a typed
                // property; SetValue uses the same key, so reads and writes stay on one value.
                value = this.TicketMessage.GetWrapperValue<string>("Body");
                return true;
            }

            if (Meta.TicketMessage.IsEdited.Match(index))
            {
                value = this.TicketMessage.IsEdited;
                return true;
            }

            if (Meta.TicketMessage.DateOfCreation.Match(index))
            {
                value = this.TicketMessage.DateOfCreation;
                return true;
            }

            if (Meta.TicketMessage.Author.Match(index))
            {
                value = this.ObjectManager.GetApiObjectData(this.TicketMessage.Author);
                return true;
            }

            // Interface members are matched together with the TicketMessage type, the same pairing
            // used when their change events are queued.
            if (Meta.IntfTicketMessagesOwner.CanComment.Match(Meta.TicketMessage, index))
            {
                value = this.TicketMessage.CanComment;
                return true;
            }

            if (Meta.TicketMessage.MessageType.Match(index))
            {
                // MessageType is sent as its numeric value: a member whose underlying value is 2
                // comes out as byte 2.
                value = (byte)this.TicketMessage.MessageType;
                return true;
            }

            if (Meta.IntfTicketMessagesOwner.OwnerTicket.Match(Meta.TicketMessage, index))
            {
                value = this.ObjectManager.GetApiObjectData(this.TicketMessage.OwnerTicket);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Body is the only member this class can write; all others fall to the base or report
        /// false.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TicketMessage.Body.Match(index))
            {
                var oldval = this.TicketMessage.GetWrapperValue<string>("Body");
                // The cast throws InvalidCastException for a non-string value, while null passes
                // through as null.
                var newval = (string) value;

                // String comparison is by content, so setting "a" over "a", or null over null,
                // skips SetWrapperValue entirely.
                if (oldval != newval)
                    this.TicketMessage.SetWrapperValue("Body", newval);

                // True is returned even when nothing was written, so an unchanged value still
                // counts as handled.
                return true;
            }

            return false;
        }
        #endregion ModelObjectImpl Members
    }
}
