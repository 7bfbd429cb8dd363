using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.AccessControl;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core
{
    /// <summary>
    ///     Represents factory for <see cref="IAccessControlManager" />.
    /// </summary>
    public static class AccessControlManagerFactory
    {
        /// <summary>
        ///     Creates instance of access control manager.
        /// </summary>
        /// <param name="driver">Instance of <see cref="IDriver" />.</param>
        /// <param name="subscriptionsManager">Specific for notification service.</param>
        /// <returns>Access control manager.</returns>
        public static IAccessControlManager Create(IDriver driver, ISubscriptionsManager subscriptionsManager)
        {
            // Each call returns a new manager; no instance is cached or shared.
            return new AccessControlManager(driver, subscriptionsManager);
        }
    }
}
