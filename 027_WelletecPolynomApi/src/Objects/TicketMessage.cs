/*
 * Client-side proxy for a ticket message that can itself own comment messages. Property reads fill
 * private backing fields through RequestData. The Messages collection is wrapped lazily with
 * EnsureManagedCollection. CreateComment goes to the server through ProxyClient, and Delete goes
 * through DeleteThis. The body lives in an RtfString built once in the constructor. Its text is
 * kept in _body.InnerValue, which the Body getter, SetValue and GetValue all use. SetValue maps
 * member indices to fields, while GetValue exposes only the body text.
 */
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Metadata.Meta;
using System.Diagnostics.CodeAnalysis;
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal class TicketMessage : ApiObject, ITicketMessage
    {
        private bool _canEdit;
        private ITicketMessagesOwner _owner;
        private string _header;
        private string _headerStored;
        private RtfString _body;
        private bool _isEdited;
        private DateTime _dateOfCreation;
        private IUser _author;
        private bool _canComment;
        private TicketMessageType _messageType;
        private ManagedApiCollection _messages;
        private ITicket _ownerTicket;

        /// <summary>
        /// Creates the RtfString wrapper bound to this object and the Body member before any
        /// property can be read, so later reads only refresh its InnerValue.
        /// </summary>
        public TicketMessage(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId) =>
            _body = new RtfString(this, Meta.TicketMessage, Meta.TicketMessage.Body);

        /// <summary>
        /// Members declared on TicketMessage use the single-argument RequestData overload. Members
        /// from the messages-owner interface, such as CanComment and OwnerTicket, also pass
        /// Meta.TicketMessage.
        /// </summary>
        public bool CanEdit => RequestData(Meta.TicketMessage.CanEdit, ref _canEdit);

        public ITicketMessagesOwner Owner => RequestData(Meta.TicketMessage.Owner, ref _owner);

        public string Header => RequestData(Meta.TicketMessage.Header, ref _header);

        public string HeaderStored => RequestData(Meta.TicketMessage.HeaderStored, ref _headerStored);

        public IRtfString Body
        {
            get
            {
                // Refreshes the wrapped text by ref, then returns the same wrapper instance, so
                // callers get one object across reads.
                RequestData(Meta.TicketMessage.Body, ref _body.InnerValue);
                return _body;
            }
        }

        public bool IsEdited => RequestData(Meta.TicketMessage.IsEdited, ref _isEdited);

        public DateTime DateOfCreation => RequestData(Meta.TicketMessage.DateOfCreation, ref _dateOfCreation);

        public IUser Author => RequestData(Meta.TicketMessage.Author, ref _author);

        public bool CanComment => RequestData(Meta.TicketMessage, Meta.IntfTicketMessagesOwner.CanComment, ref _canComment);

        public TicketMessageType MessageType => RequestData(Meta.TicketMessage.MessageType, ref _messageType);

        public IApiReadOnlyCollection<ITicketMessage> Messages =>
            EnsureManagedCollection<ITicketMessage>(Meta.IntfTicketMessagesOwner.Messages, ref _messages);

        public ITicket OwnerTicket => RequestData(Meta.TicketMessage, Meta.IntfTicketMessagesOwner.OwnerTicket, ref _ownerTicket);

        /// <summary>
        /// Sends the body string to the server and returns the new comment's proxy; the Messages
        /// collection is not touched here.
        /// </summary>
        public ITicketMessage CreateComment(string body) =>
            ProxyClient.Execute<ITicketMessage, ITicketMessage>(this, Meta.IntfTicketMessagesOwner.CreateCommentByBody, body);

        /// <summary>
        /// Deletion is left entirely to the base DeleteThis.
        /// </summary>
        public void Delete() => DeleteThis();

        /// <summary>
        /// Routes an incoming value by index: the base class first, then TicketMessage members and
        /// messages-owner interface members. Messages has no branch because it is a managed
        /// collection, not a cached field.
        /// </summary>
        protected override bool SetValue(byte index, object value)
        {
            if (base.SetValue(index, value))
                return true;

            if (Meta.TicketMessage.CanEdit.Match(index))
            {
                _canEdit = (bool)value;
                return true;
            }

            if (Meta.TicketMessage.Owner.Match(index))
            {
                _owner = (ITicketMessagesOwner)value;
                return true;
            }

            if (Meta.TicketMessage.Header.Match(index))
            {
                _header = (string)value;
                return true;
            }

            if (Meta.TicketMessage.HeaderStored.Match(index))
            {
                _headerStored = (string)value;
                return true;
            }

            // Body text is written into the existing wrapper's InnerValue instead of replacing the
            // wrapper, so instances already handed out stay current.
            if (Meta.TicketMessage.Body.Match(index))
            {
                _body.InnerValue = (string)value;
                return true;
            }

            if (Meta.TicketMessage.IsEdited.Match(index))
            {
                _isEdited = (bool)value;
                return true;
            }

            if (Meta.TicketMessage.DateOfCreation.Match(index))
            {
                _dateOfCreation = (DateTime)value;
                return true;
            }

            if (Meta.TicketMessage.Author.Match(index))
            {
                _author = (IUser)value;
                return true;
            }

            if (Meta.IntfTicketMessagesOwner.CanComment.Match(Meta.TicketMessage, index))
            {
                _canComment = (bool)value;
                return true;
            }

            if (Meta.TicketMessage.MessageType.Match(index))
            {
                _messageType = (TicketMessageType)value;
                return true;
            }

            if (Meta.IntfTicketMessagesOwner.OwnerTicket.Match(Meta.TicketMessage, index))
            {
                _ownerTicket = (ITicket)value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the body text is readable through this hook, returned as the raw string held by the
        /// wrapper.
        /// </summary>
        protected override bool GetValue(byte index, [NotNullWhen(true)] out object? value)
        {
            if (base.GetValue(index, out value))
                return true;

            if (Meta.TicketMessage.Body.Match(index))
            {
                value = _body.InnerValue;
                return true;
            }
            return false;
        }

    }


}
