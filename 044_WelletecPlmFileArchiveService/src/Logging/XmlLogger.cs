/*
 * Adapts Microsoft.Extensions.Logging calls to the shared XML log writer. Each entry is turned
 * into a log packet and handed to the owning XmlLoggerProvider, which adds the timestamp, the
 * operation context and the level tag. Scopes are wrapped in an EnterScopeEventState and passed,
 * together with the provider, to OperationScope.
 */
using System.Collections.Generic;
using Welletec.Plm.Common.Log;
using TextPacket = Welletec.Plm.Common.Log.TextPacket;
using ScopeParameters = Welletec.Plm.Common.Log.ScopeParameters;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using EventId = Microsoft.Extensions.Logging.EventId;

namespace Welletec.Plm.FileArchiveService.Logging;

public class XmlLogger : Microsoft.Extensions.Logging.ILogger
{
    private readonly string _category;
    private readonly XmlLoggerProvider _provider;

    public XmlLogger(string category, XmlLoggerProvider provider)
    {
        _category = category;
        _provider = provider;
    }

    /// <summary>
    /// Every level except None is reported as enabled; no category filter or minimum level is
    /// applied.
    /// </summary>
    public bool IsEnabled(LogLevel logLevel)
        => logLevel != LogLevel.None;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        _provider.LogPacket(logLevel, CreatePacket(eventId, state, exception));
    }

    public IDisposable? BeginScope<TState>(TState state)
        where TState : notnull
    {
        // A state that is already an EnterScopeEventState is used directly; any other state gets
        // an empty name and parameters built from its key-value pairs.
        return new OperationScope(_provider,
            state as EnterScopeEventState ?? new EnterScopeEventState("", CreateScopeParameters(state)));
    }

    /// <summary>
    /// An exception takes priority over the state. A state that is already a packet is forwarded as
    /// it is. Anything else becomes a text packet titled with the event name.
    /// </summary>
    private static ILogPacket CreatePacket<TState>(EventId eventId, TState state, Exception? exception)
    {
        if (exception != null)
        {
            return new ExceptionPacket { Exception = exception };
        }

        if (state is ILogPacket logPacket)
        {
            return logPacket;
        }

        return new TextPacket { Title = eventId.Name!, Text = state?.ToString() ?? string.Empty };
    }

    private static ScopeParameters CreateScopeParameters<TState>(TState state)
        where TState : notnull
    {
        var scopeParameters = new ScopeParameters(0);
        // A state that is not a key-value sequence, such as a plain string, produces no
        // parameters.
        if (state is IEnumerable<KeyValuePair<string, object?>> parameters)
        {
            foreach (var (key, value) in parameters)
            {
                // Message templates expose their raw template under this key, and it is replaced
                // by the rendered text. For example, BeginScope("Archive {Id}", id) yields an Id
                // entry plus a Message entry holding the filled-in text.
                if (key == "{OriginalFormat}")
                {
                    scopeParameters.Add("Message", state.ToString());
                }
                else
                {
                    scopeParameters.Add(key, value);
                }
            }
        }

        return scopeParameters;
    }
}
