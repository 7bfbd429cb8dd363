/*
 * Tracks one open request per agent. An outgoing (message, PID) pair is forwarded to the agent,
 * and a TaskCompletionSource is parked under the agent id. A later plain AGENT_MESSAGE reply
 * completes it, and a 100 ms timer fails any entry older than two seconds. The wait runs in a
 * discarded task, so the actor keeps receiving replies while requests are open. The table is a
 * ConcurrentDictionary because the System.Threading.Timer callback runs on a thread-pool thread,
 * outside the mailbox. Stopping disposes the timer and cancels every open wait.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Proto;

using System.Collections.Concurrent;

namespace Welletec.GARVANEX.Console.Communication;

public class AgentSayMonitorActor : IActor
{
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    private Timer _cleanupTimer;
    private IContext _context;
    /// <summary>
    /// Keyed by agent id, so a second request to the same agent replaces the first one.
    /// </summary>
    private readonly ConcurrentDictionary<string, PendingRequest> _pendingRequests = new();

    public AgentSayMonitorActor()
    {
        _logger = CommonData.LoggerFactory?.CreateLogger<AgentSayMonitorActor>();
    }

    public async Task ReceiveAsync(IContext context)
    {
        _context = context;
        switch (context.Message)
        {
            case Started:
                // The expiry is 2 seconds and the check runs every 100 ms, so a request fails
                // between about 2.0 and 2.1 s after it was sent.
                _cleanupTimer = new Timer(CleanupExpiredRequests, null, TimeSpan.FromMilliseconds(100), TimeSpan.FromMilliseconds(100));
                _logger?.LogInformation("AgentSayMonitorActor запущен");
                break;
            case Stopping:
                _cleanupTimer?.Dispose();
                foreach (var pending in _pendingRequests.Values)
                {
                    pending.Tcs.TrySetCanceled();
                }
                _pendingRequests.Clear();
                break;
            // Only a message paired with a target PID is treated as an outgoing request; a bare
            // AGENT_MESSAGE falls to the reply case below.
            case (AGENT_MESSAGE msg, PID agentPID):
                // Not awaited, so the mailbox stays free to deliver the reply that completes this
                // wait.
                _ = HandleAgentMessage(context, msg, agentPID);
                break;
            case AGENT_MESSAGE response:
                HandleAgentResponse(response);
                break;
        }
    }

    /// <summary>
    /// For a request, this cancels any older wait for the same agent and registers a new one. It
    /// then stamps this actor's PID into SenderPID, sends, and awaits the reply. Non-requests are
    /// only logged.
    /// </summary>
    private async Task HandleAgentMessage(IContext context, AGENT_MESSAGE msg, PID agentPID)
    {
        if (msg.IsRequest)
        {
            if (_pendingRequests.ContainsKey(msg.AgentId))
            {
                CommonData.LogWarning(_logger, $"Уже ожидается ответ от агента {msg.AgentId}, старый запрос будет отменён");
                if (_pendingRequests.TryRemove(msg.AgentId, out var oldRequest))
                {
                    oldRequest.Tcs.TrySetCanceled();
                }
            }

            // RunContinuationsAsynchronously keeps the code after the await from running inline
            // inside HandleAgentResponse or the timer callback that completes the source.
            var tcs = new TaskCompletionSource<AGENT_MESSAGE>(TaskCreationOptions.RunContinuationsAsynchronously);
            var pendingRequest = new PendingRequest
            {
                AgentId = msg.AgentId,
                Tcs = tcs,
                SentTime = DateTime.UtcNow,
                ExpiryTime = DateTime.UtcNow.AddSeconds(2),
                OriginalMessage = msg
            };

            // TryAdd fails only if another entry for the same agent was added between the removal
            // above and this point; the request is then dropped without being sent.
            if (!_pendingRequests.TryAdd(msg.AgentId, pendingRequest))
            {
                CommonData.LogError(_logger, $"Не удалось добавить ожидающий запрос для агента {msg.AgentId}");
                return;
            }

            msg.SenderPID = context.Self.ToString();

            context.Send(agentPID, msg);

            try
            {
                var response = await tcs.Task;
                _logger?.LogInformation($"Получен ответ от агента {msg.AgentId}");

                await HandleSuccessResponse(response, context);
            }
            catch (OperationCanceledException)
            {
                // A replacing request or Stopping cancels the source, which surfaces as
                // TaskCanceledException, a subclass of OperationCanceledException.
                if (_logger != null)
                {
                    CommonData.LogWarning(_logger, $"Ожидание ответа от агента {msg.AgentId} было отменено");
                }
            }
            catch (Exception ex)
            {
                // A timer expiry reaches this handler as the TimeoutException set by
                // TrySetException.
                _logger?.LogError(ex, $"Ошибка при ожидании ответа от агента {msg.AgentId}");
            }
        }
        else
        {
            _logger?.LogDebug($"Получено незапрошенное сообщение от агента {msg.AgentId}");
        }
    }

    private void HandleAgentResponse(AGENT_MESSAGE response)
    {
        // Only a non-request whose agent id has an open entry completes a wait. TrySetResult
        // returns false if that entry was already cancelled or failed.
        if (_pendingRequests.TryGetValue(response.AgentId, out var pending) && !response.IsRequest)
        {
            if (pending.Tcs.TrySetResult(response))
            {
                _logger?.LogDebug($"Ответ получен и сопоставлен с запросом для агента {response.AgentId}");
            }
        }
        else
        {
            _logger?.LogDebug($"Получен ответ для неизвестного запроса от агента {response.AgentId}");
        }
    }

    private void CleanupExpiredRequests(object state)
    {
        var now = DateTime.UtcNow;

        // ConcurrentDictionary.Values returns a snapshot, so removing entries inside the loop is
        // allowed. TryRemove makes sure only one path completes a removed entry.
        foreach (var request in _pendingRequests.Values)
        {
            if (now > request.ExpiryTime)
            {
                if (_pendingRequests.TryRemove(request.AgentId, out _))
                {
                    request.Tcs.TrySetException(
                        new TimeoutException($"Таймаут ожидания ответа от агента {request.AgentId}"));

                    if (_logger != null)
                    {
                        CommonData.LogWarning(_logger, $"Таймаут для агента {request.AgentId} (очистка таймером)");
                    }

                    // Runs on the thread pool so the timer callback does not wait for the timeout
                    // handling.
                    _ = Task.Run(() => OnAgentTimeout(request.AgentId, request.OriginalMessage));
                }
            }
        }
    }

    private async Task HandleSuccessResponse(AGENT_MESSAGE response, IContext context)
    {
        _logger?.LogInformation($"Успешная обработка ответа от агента {response.AgentId}");
        await Task.CompletedTask;
    }

    private Task OnAgentTimeout(string agentId, AGENT_MESSAGE originalMessage)
    {
        if (_logger != null)
        {
            CommonData.LogWarning(_logger, $"Асинхронная обработка таймаута для агента {agentId}");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Holds one open wait: the completion source, the expiry that the timer compares against, and
    /// the original message handed to OnAgentTimeout.
    /// </summary>
    private class PendingRequest
    {
        public string AgentId { get; set; }
        public TaskCompletionSource<AGENT_MESSAGE> Tcs { get; set; }
        public DateTime SentTime { get; set; }
        public DateTime ExpiryTime { get; set; }
        public AGENT_MESSAGE OriginalMessage { get; set; }
    }
}
