/*
 * Plugs notification options into a user's additional options: it creates a new notification
 * options object through the registry and picks the existing one out of a given collection.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model;

/// <inheritdoc />
public class UserNotificationOptionsCreator : IAdditionalUserOptionsCreator
{
    #region Fields

    /// <summary>
    /// Stays null until Init runs; CreateAdditionalUserOptions dereferences it with the
    /// null-forgiving operator, so Init must be called first.
    /// </summary>
    private ISecurityModelRegistry? _securityModelRegistry;

    #endregion

    #region IAdditionalUserOptionsCreator

    /// <inheritdoc />
    public IAdditionalUserOptions CreateAdditionalUserOptions() => _securityModelRegistry!.CreateUserNotificationOptions();

    /// <inheritdoc />
    public IAdditionalUserOptions? GetAdditionalUserOptions(IModelCollection<IAdditionalUserOptions> additionalUserOptions)
    {
        // Returns the first IUserNotificationOptions in the collection, or null when there is
        // none; this lookup does not need Init.
        return additionalUserOptions.OfType<IUserNotificationOptions>().FirstOrDefault();
    }

    /// <inheritdoc />
    public void Init(ISecurityModelRegistry registry) => _securityModelRegistry = registry;

    #endregion
}
