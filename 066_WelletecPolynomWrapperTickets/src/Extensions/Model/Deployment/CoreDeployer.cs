/*
 * Deploys the tickets model into the core object space through a temporary registry built with a
 * fresh id generator.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.RunTimeInfo;
using Welletec.Polynom.Engine.Extensions;

namespace Welletec.Polynom.Wrapper.Tickets.Extensions.Model.Deployment
{
    /// <summary>
    /// Deployer для CORE.
    /// </summary>
    public class CoreDeployer : IDeployer
    {
        public void Deploy(ICoreObjectManager objectManager)
        {
            var idGenerator = new ObjectIdGenerator();
            // The registry is disposed when Deploy returns or throws, so it never outlives this
            // call.
            using (var registry = TicketsModelRegistry.Create(objectManager.ObjectSpace(), idGenerator, null))
                registry.Deploy();
        }
    }
}
