/*
 * Keeps command responses destined for the monitor until the monitor confirms them, and persists
 * them to tasks.json beside the agent's configuration so unconfirmed ones survive restarts.
 * AddNewTask and UpdateTaskState store a TaskResponse keyed by task id and send it. A background
 * WaitForConfirmation loop then resends it with growing delays until ProcessTaskResponse sees a
 * matching state and marks it delivered. Each entry carries an InstanceId, so a loop stops once
 * its entry has been replaced. Public mutating calls wait for the load-and-resume started by the
 * constructor; the dictionary is guarded by lock(_tasks) and file access by a semaphore.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.DCTX;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Proto;
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Welletec.GARVANEX.Agent
{
    public class TaskMonitor
    {
        private bool _isInitialized = false;
        private readonly ConcurrentDictionary<int, TaskResponse> _tasks = new();
        private ILogger _logger;
        /// <summary>
        /// Relative default used only until StartAsync sets the real path.
        /// </summary>
        private string _storageFile = "tasks.json";
        private readonly object _fileLock = new();
        /// <summary>
        /// Base delay before the first resend; it doubles with each retry up to _maxWaitTime.
        /// </summary>
        private readonly TimeSpan _initialWaitTime = TimeSpan.FromSeconds(30);
        private readonly TimeSpan _maxWaitTime = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Held by StartAsync for the whole of initialization, so waiting on it means waiting for
        /// initialization to finish.
        /// </summary>
        private SemaphoreSlim _initSemaphore = new(1);
        private SemaphoreSlim _fileSemaphore = new(1);

        public TaskMonitor(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<TaskMonitor>();
            
            // Not awaited; StartAsync acquires _initSemaphore synchronously before its first real
            // await, so the semaphore is already held when the constructor returns.
            _ = StartAsync();
        }

        private async Task StartAsync()
        {
            await _initSemaphore.WaitAsync();
            try
            {
                CommonData.LogInfo(_logger, "Выполняется инициализация сервиса доставки сообщений");
                string installDirectory = AgentSettingsService.AgentSettings.ConfigPath;
                // tasks.json is placed in the directory containing the file at ConfigPath,
                // replacing the relative default.
                _storageFile = Path.Combine(Path.GetDirectoryName(installDirectory), "tasks.json");
                await LoadFromFileAsync();
                // Resumption runs before _isInitialized is set and the semaphore is released, so
                // no public call can add or update tasks while restored ones are being set up.
                ResumeUndeliveredTasks();
                _isInitialized = true;
            }
            finally
            {
                _initSemaphore.Release();
            }
        }

        private async Task WaitForInitialization()
        {
            // Fast path once initialization has finished; before that, acquiring and at once
            // releasing the semaphore simply blocks until StartAsync releases it.
            if (_isInitialized) return;

            await _initSemaphore.WaitAsync();
            _initSemaphore.Release();
        }

        /// <summary>
        /// Contains no await, so despite the async modifier it runs synchronously to completion
        /// inside the caller.
        /// </summary>
        private async void SendResponse(TaskResponse task, bool withGuarantee = true)
        {
            string ai = AgentSettingsService.AgentId;
            var monitorHost = AgentSettingsService.AgentSettings.MonitorHost;
            var pid = AgentSettingsService.MonitorPID(AgentSettingsService.CurrentMonitorDispatcher);

            // A clone is sent, so setting AgentId does not alter the stored response that is
            // persisted and resent.
            var cmd = task.Responce.Clone();
            cmd.AgentId = ai;

            Program._clientrootcontext.Send(pid, cmd);

            CommonData.LogWarning(_logger, $"Отправка в монитор {monitorHost}({AgentSettingsService.CurrentMonitorDispatcher}) COMMANDRESPONSE: TaskId {cmd.TaskId}, State {cmd.State}, Retry {task.RetryCount}");

            // Запускаем ожидание подтверждения, если нужно
            var cts = task.CancellationSource;
            // Only a guaranteed, undelivered first send starts a waiting loop; retries pass
            // withGuarantee false, so the existing loop keeps control.
            if (!task.Delivered && cts != null && withGuarantee)
            {
                _ = WaitForConfirmation(task.Responce.TaskId);
            }
        }

        private async Task WaitForConfirmation(int taskId)
        {
            if (!_tasks.TryGetValue(taskId, out var initialTask))
            {                
                return;            
            }

            // The instance id and token source are captured once; a replacement entry has a new
            // InstanceId and its own token, which ends this loop.
            var initialInstanceId = initialTask.InstanceId;
            var initialCts = initialTask.CancellationSource;

            if (initialCts == null) return;
            
            while (true)
            {
                try
                {
                    initialCts.Token.ThrowIfCancellationRequested();
                    
                    if (!_tasks.TryGetValue(taskId, out var currentTask))
                    {                        
                        break;                    
                    }
                    

                    if (currentTask.InstanceId != initialInstanceId)
                    {
                        break;
                    }
                    
                    if (currentTask.Delivered)
                    {
                        break;
                    }
                    
                    // The delay grows with the number of resends the entry has already had.
                    var waitTime = CalculateWaitTime(currentTask.RetryCount);

                    // Cancelling the captured token, as ConfirmDelivery and UpdateTaskState do,
                    // ends the delay with TaskCanceledException and so ends the loop.
                    await Task.Delay(waitTime, initialCts.Token);
                    
                    // The entry is checked again after the wait because it may have been replaced
                    // or removed during the delay.
                    if (!_tasks.TryGetValue(taskId, out var postDelayTask))
                    {                        
                        break;                    
                    }
                    
                    if (postDelayTask.InstanceId != initialInstanceId)
                    {                        
                        break;                    
                    }
                    
                    await ExecuteRetry(taskId, initialInstanceId);                
                }
                catch (TaskCanceledException)
                {                    
                    break;                
                }
            }
        }

        /// <summary>
        /// Repeats the loop's checks because state can change between the delay and this call, then
        /// bumps RetryCount, resends, and persists the new count.
        /// </summary>
        private async Task ExecuteRetry(int taskId, Guid expectedInstanceId)
        {
            if (!_tasks.TryGetValue(taskId, out var task))
            {                
                return;            
            }

            if (task.InstanceId != expectedInstanceId)
            {
                return;
            }
            
            if (task.Delivered)
            {                
                return;            
            }

            task.RetryCount++;
            task.LastSentTime = DateTime.UtcNow;
            
            SendResponse(task, false);
            
            await SaveToFileAsync();
        }

        /// <summary>
        /// Returns 30 s before the first resend, then doubles the delay per retry with a 300 s
        /// ceiling.
        /// </summary>
        private TimeSpan CalculateWaitTime(int retryCount)
        {            
            if (retryCount == 0)
            {                
                return _initialWaitTime;
            }
            
            // Example: retry 2 gives 30 × 2² = 120 s; retry 4 gives 480 s, which Math.Min cuts to
            // 300 s.
            var expTime = _initialWaitTime.TotalSeconds * Math.Pow(2, retryCount);
            return TimeSpan.FromSeconds(Math.Min(expTime, _maxWaitTime.TotalSeconds));
        }

        /// <summary>
        /// Callers already inside lock(_tasks), such as ProcessTaskResponse, re-enter the lock
        /// here, which C# monitors allow on the same thread.
        /// </summary>
        private void ConfirmDelivery(int taskId)
        {
            lock (_tasks)
            {                
                if (_tasks.TryGetValue(taskId, out var task))
                {
                    task.Delivered = true;
                    task.DeliveryTime = DateTime.UtcNow;
                    // Persisted in the background so the delivered flag survives a restart and the
                    // entry is not resumed.
                    _ = SaveToFileAsync();

                    CommonData.LogWarning(_logger, $"Задача {taskId} подтверждена");

                    var cts = task.CancellationSource;
                    task.CancellationSource = null; // Важно сначала зануллить
                    cts?.Cancel();
                    cts?.Dispose();
                }
            }
        }

        public async Task UpdateTaskState(COMMANDRESPONSE response, bool withGuarantee = true)
        {
            await WaitForInitialization();
            
            // Replacing the entry and sending it happen under one lock, so ProcessTaskResponse
            // cannot match a confirmation against the old entry in between.
            lock (_tasks)
            {
                
                if (_tasks.TryGetValue(response.TaskId, out var oldTask))
                {
                    // The old entry's loop is cancelled before the new entry, with a fresh
                    // InstanceId, replaces it.
                    oldTask.CancellationSource?.Cancel();
                    oldTask.CancellationSource?.Dispose();

                }
                
                // Without a guarantee, the entry is stored as already delivered with no token
                // source, so it is sent once and never resent or resumed.
                var task = new TaskResponse
                {
                    Responce = response,
                    Delivered = !withGuarantee,
                    LastSentTime = DateTime.UtcNow,
                    RetryCount = 0,
                    CancellationSource = withGuarantee ? new CancellationTokenSource() : null
                };
                
                _tasks[response.TaskId] = task;
                
                SendResponse(task, withGuarantee);
            }
            
            await SaveToFileAsync();
        }

        public bool HasTask(int taskId) => _tasks.ContainsKey(taskId);
        public TaskResponse? GetTask(int taskId)
        {
            _tasks.TryGetValue(taskId, out var task);
            return task;
        }

        public async Task<bool> AddNewTask(COMMANDRESPONSE responce)
        {
            await WaitForInitialization();
            
            int taskId = responce.TaskId;
            TaskResponse task;
            lock (_tasks)
            {
                
                // A task id that is already stored is not replaced: the stored response is sent
                // again, and false tells the caller nothing was added.
                if (_tasks.TryGetValue(taskId, out var existingTask))
                {
                    SendResponse(existingTask);                    
                    return false;                
                }

                task = new TaskResponse
                {
                    Responce = responce,
                    Delivered = false,
                    LastSentTime = DateTime.UtcNow,
                    RetryCount = 0,
                    CancellationSource = new CancellationTokenSource()
                };

                _tasks[taskId] = task;
            }
            // Sending happens outside the lock and the save is not awaited, so true is returned as
            // soon as the send has been issued.
            SendResponse(task);            
            _ = SaveToFileAsync();
            
            return true;
        }

        public void ProcessTaskResponse(COMMANDRESPONSE responce)
        {            
            lock (_tasks)
            {                
                if (_tasks.TryGetValue(responce.TaskId, out var task))
                {
                    // Only a confirmation whose state equals the stored state counts; one for an
                    // earlier state is ignored, and the current state keeps being resent.
                    if (task.State == responce.State)
                    {
                        ConfirmDelivery(responce.TaskId);
                    }
                }
            }
        }

        private async Task LoadFromFileAsync()
        {            
            await _fileSemaphore.WaitAsync();
            
            try
            {
                if (!File.Exists(_storageFile))
                {
                    CommonData.LogInfo(_logger, $"Файл {_storageFile} не существует. Начинаем с пустого состояния.");
                    return;
                }

                var json = File.ReadAllText(_storageFile);
                // TaskId is computed from the saved Responce, so each loaded entry lands under its
                // response's task id, and a later entry with the same id overwrites an earlier
                // one.
                var savedTasks = JsonSerializer.Deserialize<List<TaskResponse>>(json);
                
                if (savedTasks != null)
                {                    
                    foreach (var task in savedTasks)
                    {                        
                        // Token sources are not serialized; clearing them marks loaded undelivered
                        // tasks as needing a new waiting loop in ResumeUndeliveredTasks.
                        task.CancellationSource = null;                        
                        _tasks[task.TaskId] = task;
                    }
                    
                    CommonData.LogWarning(_logger, $"Загружено {savedTasks.Count} задач из файла {_storageFile}");
                }
            }
            catch (Exception e)
            {
                // On any read or parse error, initialization continues with whatever had been
                // loaded so far.
                CommonData.LogError(_logger, $"Ошибка при загрузке задач из файла: {e.Message}");
            }
            finally
            {                
                _fileSemaphore.Release();
            }
        }

        private void ResumeUndeliveredTasks()
        {
            var tasksToProcess = new List<int>();
            
            lock (_tasks)
            {
                // Only undelivered entries without a token source are resumed.
                foreach (var task in _tasks.Values.Where(t => !t.Delivered && t.CancellationSource == null))
                {
                    task.CancellationSource = new CancellationTokenSource();
                    tasksToProcess.Add(task.TaskId);
                    CommonData.LogWarning(_logger, $"Восстановление задачи {task.TaskId}");
                }
            }

            foreach (var taskId in tasksToProcess)
            {                
                // Loops start outside the lock; each waits according to its restored RetryCount
                // before its first resend, so nothing is resent immediately at startup.
                _ = WaitForConfirmation(taskId);
            }
        }

        private async Task SaveToFileAsync()
        {            
            try
            {
                List<TaskResponse> tasks;
                
                lock (_tasks)
                {
                    // A snapshot is taken under the lock and serialized outside it; the whole file
                    // is rewritten each time.
                    tasks = _tasks.Values.ToList();
                }

                var options = new JsonSerializerOptions { WriteIndented = true };
                var json = JsonSerializer.Serialize(tasks, options);
                
                await _fileSemaphore.WaitAsync();                
                try
                {                    
                    // The semaphore keeps this write from overlapping a load or another save.
                    await File.WriteAllTextAsync(_storageFile, json);
                }
                finally
                {
                    
                    _fileSemaphore.Release();
                }
            }
            catch (Exception e)
            {
                
                // Save errors are only logged; the in-memory state is left unchanged.
                CommonData.LogError(_logger, $"Ошибка при сохранении задач в файл: {e.Message}");
            }
        }

        public void Shutdown()
        {            
            CommonData.LogWarning(_logger, "Завершение работы TaskMonitor...");

            // Cancelling every token source stops all waiting loops before the final save.
            foreach (var task in _tasks.Values)
            {                
                task.CancellationSource?.Cancel();
                task.CancellationSource?.Dispose();            
            }

            // Blocks the caller until the final snapshot has been written or its failure logged.
            SaveToFileAsync().GetAwaiter().GetResult();

            CommonData.LogWarning(_logger, $"TaskMonitor остановлен. Сохранено {_tasks.Count} задач.");        
        }
    }

    /// <summary>
    /// Persisted record of one response; TaskId and State are read through Responce, so Responce
    /// must be set before either is used.
    /// </summary>
    public class TaskResponse
    {
        public int TaskId => Responce.TaskId;
        /// <summary>
        /// Each new object gets a fresh id, and deserialization overwrites it with the saved one.
        /// </summary>
        public Guid InstanceId { get; set; } = Guid.NewGuid();
        public CommandState State => Responce.State;
        public COMMANDRESPONSE Responce { get; set; }
        public bool Delivered { get; set; }
        public DateTime? LastSentTime { get; set; }
        public DateTime? DeliveryTime { get; set; }
        public int RetryCount { get; set; }
        /// <summary>
        /// Excluded from JSON, so it is null after loading until ResumeUndeliveredTasks sets it.
        /// </summary>
        [JsonIgnore] public CancellationTokenSource? CancellationSource { get; set; }

        public TaskResponse() { }
    }
}
