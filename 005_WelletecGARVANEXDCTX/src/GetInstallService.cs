/*
 * Runs the installed-products collection one request at a time and hands each caller its result
 * through that request's TCS. Immediate requests are queued first-in first-out and each gets its
 * own run. Normal requests share a single slot, where a newer one completes the older pending one
 * with an empty result and takes its place. ProcessNextRequestAsync picks the next request under
 * _lock, preferring the immediate queue, and runs it with a ten-minute cancellation timeout. It
 * then publishes the result, clears the in-flight state and calls itself to drain whatever arrived
 * meanwhile, while Dispose cancels the running collection and completes the waiting requests with
 * an empty result.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX.Collectors;
using Welletec.GARVANEX.DCTX.Executers.Windows;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.DCTX
{
    public class GetInstallService : IDisposable
    {
        private readonly ILogger _logger;
        private readonly Collector _collector;
        private readonly object _lock = new object();
        private bool _disposed = false;

        /// <summary>
        /// A non-null _currentRequest marks a collection in flight; these three fields are set
        /// together and cleared together under _lock.
        /// </summary>
        private GetInstallRequest? _currentRequest = null;
        private CancellationTokenSource? _currentCts = null;
        private Task<INSTALLED_PRODUCTS>? _currentTask = null;

        /// <summary>
        /// Immediate requests wait in arrival order and none replaces another, while at most one
        /// normal request waits: the newest.
        /// </summary>
        private readonly Queue<GetInstallRequest> _immediateQueue = new Queue<GetInstallRequest>();
        private GetInstallRequest? _latestNormalRequest = null;

        /// <summary>
        /// Read through AgentSettingsService on every access, so AgentId reflects the settings
        /// current at that moment.
        /// </summary>
        private AgentSettingsStorage _agentSettings => AgentSettingsService.AgentSettings;

        public GetInstallService(Collector collector,ILoggerFactory loggerFactory)
        {
            _collector=collector;
            _logger = loggerFactory.CreateLogger<GetInstallService>();
        }

        /// <summary>
        /// Builds a fresh placeholder on each access with only AgentId and HostName set; it becomes
        /// the result for superseded, cancelled, failed and disposed requests.
        /// </summary>
        private INSTALLED_PRODUCTS EmptyData => new INSTALLED_PRODUCTS() { AgentId = _agentSettings.AgentId, HostName = CommonData.Hostname };

        /// <summary>
        /// Blocking wrapper that checks disposal, builds an EVENT from the message and waits on the
        /// EVENT overload of RequestAsync through AsyncHelper.RunSync. It passes true for
        /// immediately, so a synchronous caller goes to the immediate queue.
        /// </summary>
        public INSTALLED_PRODUCTS Request(string eventMsg, string source, bool immediately = false, int waitorIndex = 0)
        {
            if (_disposed)
            {
                CommonData.LogError($"GetInstallService is disposed. Request event {eventMsg} {source} throw error!!!");
                throw new ObjectDisposedException(nameof(GetInstallService));
            }

            EventLogWaitors.RemoveWaitor(waitorIndex);

            var ev = new EVENT
            {
                AgentId = _agentSettings.AgentId,
                Source = EventSource.Dctx,
                Level = EventLevel.Info,
                EventAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                Message = eventMsg,
                HostName = CommonData.Hostname
            };

            var request = new GetInstallRequest(ev, source, immediately);

            return AsyncHelper.RunSync(() => RequestAsync(ev, source, true, waitorIndex));
        }

        public async Task<INSTALLED_PRODUCTS> RequestAsync(string eventMsg, string source, bool immediately = false, int waitorIndex = 0)
        {
            var ev = new EVENT
            {
                AgentId = _agentSettings.AgentId,
                Source = EventSource.Dctx,
                Level = EventLevel.Info,
                EventAt = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                Message = eventMsg,
                HostName = CommonData.Hostname
            };

            return await RequestAsync(ev, source, immediately, waitorIndex);
        }
        /// <summary>
        /// Enqueues the request and awaits its TCS, which completes when the request has run, when
        /// a newer normal request supersedes it, or on Dispose.
        /// </summary>
        public async Task<INSTALLED_PRODUCTS> RequestAsync(EVENT ev, string source, bool immediately = false,int waitorIndex = 0)
        {
            if (_disposed)
            {
                CommonData.LogError($"GetInstallService is disposed. Request event {ev.Message} {ev.Source} throw error!!!");
                throw new ObjectDisposedException(nameof(GetInstallService));
            }

            EventLogWaitors.RemoveWaitor(waitorIndex);

            var request = new GetInstallRequest(ev, source, immediately);
            lock (_lock)
            {
                try
                {
                    if (immediately)
                    {
                        _immediateQueue.Enqueue(request);
                        _logger.LogDebug($"+🚀 Добавлен в очередь обязательных: {request}");
                    }
                    else
                    {
                        // Example: normal request A is waiting when normal request B arrives; A's
                        // caller receives EmptyData at once and only B will run.
                        if (_latestNormalRequest != null)
                        {
                            _latestNormalRequest.TCS.SetResult(EmptyData);
                        }
                        _latestNormalRequest = request;
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError(_logger, "GetInstallService RequestAsync error " + ex.Message);
                }
            }

            // Fire-and-forget kick: if a collection is already running this returns at once, and
            // the running loop picks up the new request when it finishes.
            _ = ProcessNextRequestAsync();
            return await request.TCS.Task;
        }

        private async Task ProcessNextRequestAsync()
        {
            GetInstallRequest? nextRequest = null; 
            lock (_lock)
            {
                try
                {
                    if (_currentRequest != null)
                        return;

                    // Immediate requests take priority here, so a steady stream of them delays the
                    // normal slot until the queue is empty.
                    if (_immediateQueue.Count > 0)
                    {
                        nextRequest = _immediateQueue.Dequeue();
                        _logger.LogInformation($"🚀 Запускаем обязательный сбор инф.: {nextRequest}");
                    }
                    else if (_latestNormalRequest != null)
                    {
                        nextRequest = _latestNormalRequest;
                        _latestNormalRequest = null;
                        _logger.LogInformation($"▶️ Запускаем необязательный сбор инф.: {nextRequest}");
                    }
                    
                    if (nextRequest!=null)
                    {
                        _currentRequest = nextRequest;
                        // The token cancels itself after ten minutes, and ExecuteRequestAsync then
                        // returns EmptyData rather than throwing.
                        _currentCts = new CancellationTokenSource(TimeSpan.FromMinutes(10));
                        _currentTask = ExecuteRequestAsync(_currentRequest, _currentCts.Token);
                        
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError(_logger, "GetInstallService ProcessNextRequestAsync error " + ex.Message);
                }

            }

            if (nextRequest != null)
            {
                // Starting from EmptyData ensures the caller's TCS gets a value even if awaiting
                // the task throws.
                var result = EmptyData;
                try
                {
                    result = await _currentTask;
                }
                catch (OperationCanceledException)
                {
                    _logger.LogInformation($"GetInstallSetvice.ProcessNextRequestAsync : Отменен: {nextRequest}");
                }
                catch (Exception ex)
                {
                    CommonData.LogError(_logger, $"GetInstallSetvice.ProcessNextRequestAsync (start nextRequest) error: {nextRequest}: {ex.Message}");
                }

                lock (_lock)
                {
                    try
                    {
                        nextRequest.TCS.SetResult(result);

                        // Clearing _currentRequest is what lets the recursive call below start the
                        // next request.
                        _currentRequest = null;
                        _currentCts?.Dispose();
                        _currentCts = null;
                        _currentTask = null;
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogError(_logger, $"GetInstallSetvice.ProcessNextRequestAsync (set result) error: {nextRequest}: {ex.Message}");
                    }
                }
                // Drains the next waiting request, if any; the chain stops once both the queue and
                // the normal slot are empty.
                _ = ProcessNextRequestAsync();
            }
        }

        private async Task<INSTALLED_PRODUCTS> ExecuteRequestAsync(GetInstallRequest request, CancellationToken ct)
        {
            try
            {
                var ret = await _collector.GetINSTALLED_PRODUCTS(ct);
                // Stamps the collected list with the value DCTXCommon.GetHashCodeProducts32
                // computes over the list itself.
                ret.Hash = DCTXCommon.GetHashCodeProducts32(ret);
                return ret;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Reached only when this request's own token was cancelled, by the ten-minute
                // timeout or by Dispose.
                return EmptyData;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"💥 Ошибка: {request}");
                return EmptyData;
            }
        }

        /// <summary>
        /// Cancels the running collection and completes the queued and pending requests with
        /// EmptyData, so their awaiting callers do not hang. The in-flight caller is completed by
        /// ProcessNextRequestAsync once the cancelled collection returns, and Request calls made
        /// after this throw ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                lock (_lock)
                {
                    _currentCts?.Cancel();
                    _currentCts?.Dispose();

                    foreach (var r in _immediateQueue)
                        r.TCS.SetResult(EmptyData);

                    _immediateQueue.Clear();

                    if (_latestNormalRequest != null)
                    {
                        _latestNormalRequest.TCS.SetResult(EmptyData);
                        _latestNormalRequest = null;
                    }
                }
                _disposed = true;
            }
        }
    }


    public class ServiceStatus
    {
        public GetInstallRequest? CurrentRequest { get; set; }
        public int PendingRequests { get; set; }
        public int LatestRequestsCount { get; set; }
    }

}
