/*
 * Supplies the message list and message creation for any object that can own ticket messages,
 * whether a ticket or a message holding replies. A stored collection built from the owner's data
 * is exposed through a calculated collection that sorts it by creation date. User comments are
 * checked for permission and update unread status before creation. System events are created on
 * this behavior's own owner without those steps.
 */
namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model;
    using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;

    /// <summary>
    /// Поведение объекта, в котором могут сохраняться комментарии к заявкам.
    /// </summary>
    public class TicketMessagesOwnerBehavior : ITicketMessagesOwnerBehavior
    {
        #region Fields.

        private readonly ITicketsModelRegistry _registry;
        private readonly ITicketMessagesOwner _owner;
        /// <summary>
        /// Both members are held only through weak references, which the factory's Ensure calls
        /// receive by ref.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ITicketMessage>>? _messagesInnerMember;
        private WeakReference<ICalculatedCollectionMember<ITicketMessage>>? _messagesMember;
        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketMessagesOwnerBehavior"/> class.
        /// </summary>
        /// <param name="registry">registry</param>
        /// <param name="owner">owner</param>
        public TicketMessagesOwnerBehavior(ITicketsModelRegistry registry, ITicketMessagesOwner owner)
        {
            _registry = registry;
            _owner = owner;
        }
        #endregion

        #region Props.

        private IModelCollection<ITicketMessage> MessagesInner => _registry.MembersFactory.EnsureStoredCollectionMember<ITicketMessageData, ITicketMessage>(ref _messagesInnerMember, _owner.Data.Messages, _owner, "MessagesInner").Collection;

        /// <inheritdoc/>
        public IModelCollection<ITicketMessage> Messages => _registry.MembersFactory.EnsureCalculatedCollectionMember(ref _messagesMember, _owner, MessagesDerive, MessagesSubscribe, "Messages").Collection;

        #endregion

        #region Methods.

        private IEnumerable<ITicketMessage> MessagesDerive()
        {
            // Sorted oldest first; OrderBy is stable, so messages with the same creation time keep
            // their stored order.
            return MessagesInner.OrderBy(comment => comment.DateOfCreation);
        }

        private IList<IPublisher> MessagesSubscribe()
        {
            // The stored collection is the only publisher of the sorted view.
            return new List<IPublisher>()
            {
                MessagesInner,
            };
        }

        /// <inheritdoc/>
        public ITicketMessage CreateComment(ITicketMessagesOwner owner, string body)
        {
            // The check uses the owner passed in, which may differ from this behavior's own owner.
            if (!owner.CanComment)
            {
                throw new Welletec.Polynom.Engine.Core.AccessControl.Exceptions.AccessControlException();
            }

            // Unread status is set on the owner's ticket before the comment itself is created.
            UpdateTicketUnreadStatus(owner);

            // The header is the current user's display name, or null when there is no current
            // user.
            return CreateComment(owner, body, TicketMessageType.Comment, _registry.CurrentUser?.DisplayName);
        }

        /// <inheritdoc/>
        public ITicketMessage CreateSystemEvent(string body, string? header)
        {
            // System events skip the permission check and the unread update, and always attach to
            // this behavior's own owner.
            return CreateComment(body, TicketMessageType.SystemEvent, header);
        }

        private ITicketMessage CreateComment(string body, TicketMessageType messageType, string? header)
        {
            return _registry.CreateTicketMessage(_owner, messageType, body, header);
        }

        private ITicketMessage CreateComment(ITicketMessagesOwner owner, string body, TicketMessageType messageType, string? header)
        {
            return _registry.CreateTicketMessage(owner, messageType, body, header);
        }

        private void UpdateTicketUnreadStatus(ITicketMessagesOwner owner)
        {
            owner.OwnerTicket.SetUnreadStatusForInvolvedUsers();
        }
        #endregion
    }
}
