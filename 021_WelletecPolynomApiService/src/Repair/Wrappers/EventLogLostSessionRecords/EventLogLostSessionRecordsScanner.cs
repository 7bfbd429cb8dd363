/*
 * Finds transaction record groups that sit directly under the event log root and collects them
 * into an EventLogLostSessionRecordsCollection for later repair. Scan walks the root's children
 * once, counts each child as progress for Percent, and raises ErrorFound for every group it adds.
 */
namespace Welletec.Polynom.Api.Service.Repair.Wrappers.EventLogLostSessionRecords;

using Welletec.Polynom.Api.Service.Repair.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Extensions;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Tickets;
using Welletec.Polynom.Wrapper.Tickets.Extensions.Model;

public class EventLogLostSessionRecordsScanner : IScanner
{
    private readonly IObjectSpace _objectSpace;
    private int _current;
    private readonly IObjectIdGenerator _objectIdGenerator;

    public EventLogLostSessionRecordsScanner(IObjectSpace objectSpace, IObjectIdGenerator objectIdGenerator)
    {
        _objectSpace = objectSpace;
        _objectIdGenerator = objectIdGenerator;
    }

    public IErrorCollection Scan()
    {
        OperationStarted?.Invoke(Name + " scan begin");
        var errorCollection = new EventLogLostSessionRecordsCollection(_objectSpace, _objectIdGenerator);
        try
        {
            var ticketsModelRegistry = TicketsModelRegistry.Create(_objectSpace, _objectIdGenerator);
            _current = 0;
            // This records registry lives only for the walk. The collection creates its own
            // registries when Repair runs.
            using (var eventLogRecordsModelRegistry = EventLogRecordsModelRegistry.Create(_objectSpace, ticketsModelRegistry))
            {
                var root = eventLogRecordsModelRegistry.EventLogRoot;
                _total = root.Children.Count;
                foreach (var child in root.Children)
                {
                    // Only children that are transaction record groups count as errors. Every
                    // other child still advances the progress counter.
                    if (child is ITransactionRecordsGroup transactionRecordsGroup && errorCollection.Add(transactionRecordsGroup))
                        ErrorFound?.Invoke(Name);

                    _current++;
                }
            }

            _done = true;
            // The report follows a carriage return and lists every collected group.
            OperationFinished?.Invoke(Name + " scan complete." + '\r' + errorCollection.GetReport());
        }
        catch (Exception e)
        {
            ExceptionThrown?.Invoke(e);
            Console.WriteLine(e);
            // Failures are reported, printed and rethrown, so _done stays false and
            // OperationFinished is not raised.
            throw;
        }

        return errorCollection;
    }

    private bool _done;
    /// <summary>
    /// Starts at 1 so Percent reads 0, rather than dividing by zero, before Scan sets the real
    /// total.
    /// </summary>
    private int _total = 1;

    public string Name => "EventLogLostSessionRecords";
    public int Percent => _done ? 100 : (int) (100.0 * _current / _total);
    public event Action<string>? OperationStarted;
    public event Action<string>? ErrorFound;
    public event Action<string>? OperationFinished;
    public event Action<Exception>? ExceptionThrown;
}
