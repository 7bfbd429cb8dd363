/*
 * Writes a scope-entry packet to the XML logger provider when constructed and a scope-exit packet
 * with the elapsed time when disposed, so a using block brackets the work it times.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Welletec.Plm.Common.Log;
using Microsoft.Extensions.Logging;

namespace Welletec.Plm.FileArchiveService.Logging;

public class OperationScope : IDisposable
{
    private const LogLevel ScopeEventLevel = LogLevel.Trace;
    private readonly XmlLoggerProvider _provider;
    private readonly EnterScopeEventState _enterEvent;
    private readonly Stopwatch _stopwatch = new();
    
    public OperationScope(XmlLoggerProvider provider, EnterScopeEventState enterEvent)
    {
        _provider   = provider   ?? throw new ArgumentNullException(nameof(provider));
        _enterEvent = enterEvent ?? throw new ArgumentNullException(nameof(enterEvent));

        _provider.LogPacket(ScopeEventLevel, new EnterScopePacket {Name = enterEvent.Name, Parameters = enterEvent.Parameters.ToArray()});
        // The stopwatch starts after the entry packet is written, so writing that packet is not
        // counted in the reported duration.
        _stopwatch.Start();
    }

    public void Dispose()
    {
        _stopwatch.Stop();
        _provider.LogPacket(ScopeEventLevel, new LeaveScopePacket {Name = _enterEvent.Name, Duration = _stopwatch.Elapsed});
    }
}
