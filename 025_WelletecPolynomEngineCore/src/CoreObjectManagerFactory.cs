using Welletec.Polynom.Engine.Core.Entity.Manager;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core
{
    /// <summary>
    ///     Represents factory for <see cref="ICoreObjectManager" />.
    /// </summary>
    public static class CoreObjectManagerFactory
    {
        /// <summary>
        ///     Creates instance of core object manager, linked with the object space.
        /// </summary>
        /// <param name="objectSpace">Instance of <see cref="IObjectSpace" />.</param>
        /// <returns>Core object manager.</returns>
        public static ICoreObjectManager Create(IObjectSpace objectSpace)
        {
            // Each call returns a new manager bound to the given object space.
            return new CoreObjectManager(objectSpace);
        }
    }
}
