using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.RunTimeInfo;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

namespace Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model.Deployment
{
  /// <summary>
  /// Средство развертывания компонентов расширения, взаимодействующих непосредственно с EngineCore.
  /// </summary>
  /// <remarks>Следует реализовывать с учётом возможности выполнения этого метода и в других процессах - 
  /// без обработки множественных вызовов при одновременном вызове из разных процессов/потоков!</remarks>
  public class CoreDeployer: IDeployer
  {
    /// <summary>
    /// Развернуть.
    /// </summary>
    /// <param name="objectManager">Диспетчер объектов ядра.</param>
    public void Deploy(ICoreObjectManager objectManager)
    {
      // Any number of processes or threads may run this with no guard, so every step has to give
      // the same result when repeated.
      IObjectSpace objectSpace = objectManager.ObjectSpace();
      // The tickets registry is built with a null third argument because only the event log
      // registry uses it here.
      var ticketsModelRegistry = TicketsModelRegistry.Create(objectSpace, new ObjectIdGenerator(), null);
      // The registry is disposed once deployment ends, so it must not be kept after this block.
      using (var registry = EventLogRecordsModelRegistry.Create(objectSpace, ticketsModelRegistry))
      {
        registry.Deploy();
      }
    }
  }
}
