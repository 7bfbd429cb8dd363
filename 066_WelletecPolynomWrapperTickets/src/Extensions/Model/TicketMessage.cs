/*
 * Wraps a stored ticket message so the model can read and edit it, and lets the message hold its
 * own nested replies. Plain fields are read straight from the data object. Header, CanEdit and
 * CanComment are calculated members: each is built by the members factory on first read from a
 * calculate function and a list of publishers. Edits and deletion both go through CanEdit and
 * throw AccessControlException when it is false. New replies are created by the owning ticket, and
 * the reply list comes from a behavior object built for this message.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Core;
    using Welletec.Polynom.Engine.Core.AccessControl.Exceptions;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
    using Welletec.Polynom.Wrapper.Security.Extensions.Model;

    /// <summary>
    /// Комментарий к заявке, описанный в модели.
    /// </summary>
    public class TicketMessage : ModelObject, ITicketMessage
    {
        #region Fields.

        private readonly ITicketsModelRegistry _registry;
        private readonly ITicketMessagesOwnerBehavior _ticketMessagesOwnerBehavior;

        /// <summary>
        /// Each calculated member is created on the first read of its property and kept in its
        /// field, so later reads reuse the same member.
        /// </summary>
        private ICalculatedMember<string>? _header;
        private ICalculatedMember<bool>? _canEdit;
        private ICalculatedMember<bool>? _canComment;
        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketMessage"/> class.
        /// </summary>
        /// <param name="data">Объект данных комментария к заявке.</param>
        /// <param name="subscriptionsManager">subscriptionsManager</param>
        /// <param name="registry">registry</param>
        public TicketMessage(ITicketMessageData data, ISubscriptionsManager subscriptionsManager, ITicketsModelRegistry registry)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            // Passing this makes the message an owner of messages itself, which is how replies to
            // a comment are stored and listed in Messages.
            _ticketMessagesOwnerBehavior = _registry.TicketsModelFactory.CreateTicketMessagesOwnerBehavior(this);
        }
        #endregion

        #region Props.

        private string CommentHeaderFoundation => StringResources.TicketMessageCommentHeaderFoundation;

        /// <summary>
        /// Gets объект данных комментария к заявке.
        /// </summary>
        public new ITicketMessageData Data => (ITicketMessageData)base.Data;

        /// <inheritdoc/>
        public ITicketMessagesOwner Owner
        {
            get
            {
                // The owner is resolved through the factory on every read rather than kept in a
                // field.
                return (ITicketMessagesOwner)_registry.TicketsModelFactory.Create(Data.Owner);
            }
        }

        /// <inheritdoc/>
        public DateTime DateOfCreation
        {
            get { return Data.DateOfCreation; }
        }

        /// <inheritdoc/>
        public bool IsEdited
        {
            get { return Data.IsEdited; }
        }

        /// <inheritdoc/>
        public string? HeaderStored
        {
            get
            {
                return Data.Header;
            }
        }

        /// <inheritdoc/>
        public string? Header
        {
            // The calculated header depends only on this message's own Header member, as
            // GetPublishersHeader lists it.
            get => (_header ??= _registry.MembersFactory.CreateCalculatedMember(this, CalculateHeader, "Header", GetPublishersHeader)).Value;
        }

        private string? CalculateHeader()
        {
            // System event headers are returned exactly as stored, with no formatting.
            if (IsSystem)
            {
                return HeaderStored;
            }

            // The stored header is the single format argument, so a format with only {0} gives the
            // stored text placed into the template; if formatting fails, the stored header is used
            // unchanged.
            if (TryFormat(CommentHeaderFoundation, out var str, HeaderStored))
            {
                return str;
            }

            return HeaderStored;
        }

        /// <summary>
        /// Format errors are turned into a false result: a null format throws
        /// ArgumentNullException, and a malformed template or one that refers to {1} or above
        /// throws FormatException. A null argument inside args is written as empty text.
        /// </summary>
        private static bool TryFormat(string format, out string? result, params object?[] args)
        {
            try
            {
                result = string.Format(format, args);
                return true;
            }
            catch (FormatException)
            {
                result = null;
                return false;
            }
            catch (ArgumentNullException)
            {
                result = null;
                return false;
            }
        }

        private IList<IPublisher> GetPublishersHeader()
        {
            return new List<IPublisher>()
            {
                new MemberProxy(this, nameof(Header)),
            };
        }

        /// <inheritdoc/>
        public string Body
        {
            get
            {
                return Data.Body;
            }
            set
            {
                // Permission is checked before any data changes, so a refused edit leaves Body and
                // IsEdited as they were.
                if (!CanEdit)
                {
                    throw new AccessControlException();
                }

                Data.Body = value;
                // Any accepted assignment marks the message as edited, even when the new text
                // equals the old.
                Data.IsEdited = true;
            }
        }

        /// <inheritdoc/>
        public IUser Author
        {
            get => _registry.GetUser(Data.Author);
        }

        /// <inheritdoc/>
        public bool CanEdit
        {
            get => (_canEdit ??= _registry.MembersFactory.CreateCalculatedMember(this, CalculateCanEdit, "CanEdit", GetPublishersCanEdit)).Value;
        }

        /// <inheritdoc/>
        public TicketMessageType MessageType
        {
            get => Data.MessageType;
        }

        /// <inheritdoc/>
        public bool IsSystem
        {
            get => MessageType == TicketMessageType.SystemEvent;
        }

        /// <summary>
        /// Checks run in order: system events are never editable; an administrator may edit any
        /// other message; otherwise only the author may edit, and only while there are no replies.
        /// For example, an author whose comment has one reply gets false.
        /// </summary>
        private bool CalculateCanEdit()
        {
            if (IsSystem)
            {
                return false;
            }

            if (_registry.TicketsManager.CanCurrentUserEditTicketsAsAdministrator)
            {
                return true;
            }

            return _registry.CurrentUser == Author && Messages.Count == 0;
        }

        private IList<IPublisher> GetPublishersCanEdit()
        {
            var ticketsManager = _registry.TicketsManager;

            // Lists the administrator flag and the reply collection, the two inputs besides the
            // author that CalculateCanEdit reads.
            return new List<IPublisher>()
            {
                new MemberProxy(ticketsManager, nameof(ticketsManager.CanCurrentUserEditTicketsAsAdministrator)),
                Messages,
            };
        }

        /// <inheritdoc/>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);

            // The base handling runs first; names not listed below raise nothing more here.
            switch (memberName)
            {
                case nameof(Body):
                    OnPropertyChanged(nameof(Body));
                    return;
                case nameof(IsEdited):
                    OnPropertyChanged(nameof(IsEdited));
                    return;
                // A change reported as Header is raised as HeaderStored, the property that reads
                // the stored value.
                case nameof(Header):
                    OnPropertyChanged(nameof(HeaderStored));
                    return;
                case nameof(Author):
                    OnPropertyChanged(nameof(Author));
                    return;
            }
        }
        #endregion

        #region TicketMessagesOwner.

        /// <inheritdoc/>
        ITicketMessagesOwnerData ITicketMessagesOwner.Data => Data;

        /// <inheritdoc/>
        public IModelCollection<ITicketMessage> Messages => _ticketMessagesOwnerBehavior.Messages;

        /// <inheritdoc/>
        public ITicket OwnerTicket => Owner.OwnerTicket;

        /// <inheritdoc/>
        public ITicketMessage CreateComment(string body)
        {
            // The owning ticket creates the reply, with this message passed as its owner.
            return this.OwnerTicket.CreateComment(this, body);
        }

        /// <inheritdoc/>
        public bool CanComment
        {
            get => (_canComment ??= _registry.MembersFactory.CreateCalculatedMember(this, CalculateCanComment, "CanComment", GetPublishersCanComment)).Value;
        }

        private bool CalculateCanComment()
        {
            // Replies are allowed exactly when they are allowed on the owner.
            return Owner.CanComment;
        }

        private IList<IPublisher> GetPublishersCanComment()
        {
            return new List<IPublisher>()
            {
                new MemberProxy(Owner, nameof(Owner.CanComment)),
            };
        }

        /// <inheritdoc/>
        public void Delete()
        {
            // Deleting needs the same right as editing.
            if (!this.CanEdit)
            {
                throw new AccessControlException();
            }

            Data.PrivateDelete();
        }
        #endregion
    }
}
