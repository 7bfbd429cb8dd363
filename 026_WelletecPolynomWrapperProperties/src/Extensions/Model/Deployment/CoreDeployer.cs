/*
 * Implements IDeployer with a Deploy method whose body is empty and does not touch the object
 * manager.
 */
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.RunTimeInfo;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Deployment
{
    public class CoreDeployer : IDeployer
    {
        public void Deploy(ICoreObjectManager objectManager)
        {
        }
    }
}
