/*
 * Keeps a live map of open Blazor Server circuits keyed by circuit id, updated as circuits open
 * and close. It raises CircuitsChanged after each change so subscribers can react. Connection down
 * and up events are only logged, so a circuit whose connection drops stays in the map until it is
 * closed.
 */
using Microsoft.AspNetCore.Components.Server.Circuits;
using System.Collections.Concurrent;
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.Console.Data
{
    public class CircuitHandlerService : CircuitHandler
    {
        /// <summary>
        /// Nullable because a null factory is tolerated in the constructor; every log call uses the
        /// null-conditional operator.
        /// </summary>
        private readonly ILogger? logger;
        
        /// <summary>
        /// The public setter can replace the whole map, and doing so does not raise
        /// CircuitsChanged.
        /// </summary>
        public ConcurrentDictionary<string, Circuit> Circuits { get; set; }
        public event EventHandler CircuitsChanged;
        protected virtual void OnCircuitsChanged()
        {
            CircuitsChanged?.Invoke(this, EventArgs.Empty);
        }
        public CircuitHandlerService(ILoggerFactory loggerFactory)
        {
            logger = loggerFactory?.CreateLogger<CircuitHandlerService>();
            Circuits = new ConcurrentDictionary<string, Circuit>();
        }
        public override Task OnCircuitOpenedAsync(Circuit circuit, CancellationToken cancellationToken)
        {
            logger?.LogWarning("CircuitHandlerService: OnCircuitOpenedAsync");
            System.Console.WriteLine(DateTime.Now.ToString("HH:G:ss") + ">> CircuitHandlerService: OnCircuitOpenedAsync " + circuit.Id);
            // Indexer assignment overwrites an entry with the same id instead of throwing, as Add
            // would.
            Circuits[circuit.Id] = circuit;
            OnCircuitsChanged();
            return base.OnCircuitOpenedAsync(circuit, cancellationToken);
        }

        public override Task OnCircuitClosedAsync(Circuit circuit, CancellationToken cancellationToken)
        {
            logger?.LogWarning("CircuitHandlerService: OnCircuitClosedAsync");
            System.Console.WriteLine(DateTime.Now.ToString("HH:G:ss") + ">> CircuitHandlerService: OnCircuitClosedAsync " + circuit.Id);
            // Removing an id that is not present has no effect, but CircuitsChanged is still
            // raised.
            Circuits.TryRemove(circuit.Id, out var _);
            OnCircuitsChanged();
            return base.OnCircuitClosedAsync(circuit, cancellationToken);
        }
        public override Task OnConnectionDownAsync(Circuit circuit, CancellationToken cancellationToken)
        {
            logger?.LogWarning("CircuitHandlerService: OnConnectionDownAsync");
            return base.OnConnectionDownAsync(circuit, cancellationToken);
        }
        public override Task OnConnectionUpAsync(Circuit circuit, CancellationToken cancellationToken)
        {
            logger?.LogWarning("CircuitHandlerService: OnConnectionUpAsync");
            System.Console.WriteLine(DateTime.Now.ToString("HH:G:ss") + ">> CircuitHandlerService: OnConnectionUpAsync " + circuit.Id);
            return base.OnConnectionUpAsync(circuit, cancellationToken);
        }
    }
}
