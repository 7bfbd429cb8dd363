using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.PersistentSubscriptions;

namespace Welletec.Polynom.Wrapper.Notifications.Extensions.Model
{
    /// <summary>
    /// Registry of the notifications model: the notification system and the factory of toast
    /// messages.
    /// </summary>
    public interface INotificationsModelRegistry : IModelRegistry
    {
        new INotificationsModelFactory ModelObjectsFactory { get; }

        /// <summary>Sends notifications to their owners.</summary>
        INotificationSystem NotificationSystem { get; }

        /// <summary>Creates the mail notification system of the given notification system.</summary>
        IMailNotificationSystem CreateMailNotificationSystem(INotificationSystem notificationSystem);

        /// <summary>Creates the pop-up notification system of the given notification system.</summary>
        IToastNotificationSystem CreateToastNotificationSystem(INotificationSystem notificationSystem);
    }

    /// <summary>
    /// Creates the notifications model's wrappers.
    /// </summary>
    public interface INotificationsModelFactory : IModelObjectsFactory
    {
        IToastMessage CreateToastMessage(IToastMessageData data);

        INotificationSystem CreateNotificationSystem(INotificationSystemData data);

        IMailNotificationSystem CreateMailNotificationSystem(IMailNotificationSystemData data);

        IToastNotificationSystem CreateToastNotificationSystem(IToastNotificationSystemData data);
    }

    /// <summary>
    /// Delivers a notification as a stored pop-up message.
    /// </summary>
    public interface IToastNotificationSystem : IModelObject
    {
        IToastNotificationSystemData Data { get; }

        void Notify(NotificationMessage message, INotificationOwner owner, IToastMessagesPublisher publisher);
    }

    /// <summary>
    /// One who gets notifications (a user).
    /// </summary>
    public interface INotificationOwner
    {
        string DisplayName { get; }

        string EmailForNotifications { get; }

        bool IsEmailNotificationEnabled { get; }

        bool IsToastNotificationEnabled { get; }

        /// <summary>Creates a stored pop-up message for this owner.</summary>
        void CreateToastMessage(NotificationMessage notificationMessage, IToastMessagesPublisher publisher);
    }

    /// <summary>
    /// An object whose events raise pop-up messages (a ticket).
    /// </summary>
    public interface IToastMessagesPublisher : IModelObject
    {
    }

    /// <summary>
    /// A stored pop-up message.
    /// </summary>
    public interface IToastMessage : IModelObject
    {
        string Subject { get; }

        string Body { get; }

        DateTime DateOfCreation { get; }

        bool IsPinned { get; set; }

        /// <summary>Deletes the message unless it is pinned.</summary>
        void DeleteNotPinned();
    }
}
