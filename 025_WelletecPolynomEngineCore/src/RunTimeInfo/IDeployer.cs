/*
 * Single-method contract that receives the object manager to deploy into.
 */
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.RunTimeInfo
{
  public interface IDeployer
  {
    void Deploy(ICoreObjectManager objectManager);
  }
}
