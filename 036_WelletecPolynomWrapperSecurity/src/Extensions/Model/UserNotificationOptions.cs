/*
 * Wraps a user's notification options data as a model object, exposing NotificationTypes together
 * with the owning user options and user. NotificationTypes reads and writes go straight to the
 * typed Data. The owning UserOptions wrapper is produced by the registry's factory on each access,
 * and User is taken from it. Data member changes on NotificationTypes are forwarded as property
 * change notifications.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Notifications;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <inheritdoc cref="IUserNotificationOptions" />
public class UserNotificationOptions : ModelObject, IUserNotificationOptions
{
    /// <summary>
    /// Kept as the security registry so UserOptions can reach its ModelObjectsFactory.
    /// </summary>
    private readonly ISecurityModelRegistry _registry;

    /// <inheritdoc cref="ModelObject.ModelObject(ICoreObject,ISubscriptionsManager?,IModelRegistry)" />
    public UserNotificationOptions(ICoreObject data, ISubscriptionsManager? subscriptionsManager, ISecurityModelRegistry registry)
    : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
    }

    /// <inheritdoc cref="IUserNotificationOptions.NotificationTypes" />
    public NotificationTypes NotificationTypes
    {
        // No validation or caching; the value lives only in Data.
        get => Data.NotificationTypes;
        set => Data.NotificationTypes = value;
    }

    /// <inheritdoc cref="Wrapper.Security.Extensions.Model.IUserNotificationOptions.Data" />
    public new IUserNotificationOptionsData Data => (IUserNotificationOptionsData)base.Data;

    /// <inheritdoc cref="IAdditionalUserOptions.User"/>
    public IUser User => UserOptions.User;

    /// <inheritdoc cref="IAdditionalUserOptions.UserOptions"/>
    public IUserOptions UserOptions => _registry.ModelObjectsFactory.CreateUserOptions(Data.UserOptions);

    /// <inheritdoc />
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        // Only NotificationTypes is forwarded here; any other member name gets just the base
        // handling.
        if (memberName == nameof(NotificationTypes))
            OnPropertyChanged(nameof(NotificationTypes));
    }
}
