/*
 * Queues commands per repository and runs them one at a time on background tasks. It also keeps a
 * history keyed by numeric string ids, which callers can look up, long-poll or wait on.
 * CommandExecution and SubCommandExecution assign an id, record the command and enqueue it, then
 * bump a per-repository CommandCount. When that count rises from zero, ExecutionQueue and
 * RemoveOldCommand start on the thread pool. ExecutionQueue drains the main queue under a
 * per-repository lock, running queued sub-commands after each main command, and EcxecuteCommand
 * does the real work against IMemoryData. Successful commands with rollbacks are grouped by
 * CancellationTokenSource, and a failure queues its group's rollbacks as sub-commands.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoUtility.Interfaces;
using WebApplicationRazor.Models;
using System.Collections.Concurrent;

namespace Welletec.GARVANEX.RepoUtility.Models
{
    /// <summary>
    /// State lives in concurrent dictionaries keyed by repository id, user ID or command id.
    /// Buffered, main and sub commands all draw ids from the one _commandId counter, so history ids
    /// form a single numeric sequence.
    /// </summary>
    public class RepoUtilityDriver
    {
        /// <summary>
        /// Appended to the login of the replacement user given to every sub-command, so
        /// sub-commands appear in logs as the original login plus this mark.
        /// </summary>
        private const string SUB_COMMAND_USER_LOGIN = "*";

        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger<RepoUtilityDriver> _logger;
        private readonly IMemoryData _memoryData;

        /// <summary>
        /// One lock object per repository id. ExecutionQueue holds it for a whole drain, so only
        /// one drain loop runs commands for a repository at a time.
        /// </summary>
        private readonly ConcurrentDictionary<int, object> _repoLocks 
            = new ConcurrentDictionary<int, object>();
        /// <summary>
        /// Per repository, the number of submitted commands not yet run. StartExecuting raises it
        /// once per submission and ExecuteCommand lowers it once per command run.
        /// </summary>
        private readonly ConcurrentDictionary<int, CommandCount> _commandsCountToRepository
            = new ConcurrentDictionary<int, CommandCount>();
        /// <summary>
        /// Every submitted command by id, from enqueue until RemoveOldCommand prunes it. Lookups,
        /// GetNextCommand and Wait all read from here.
        /// </summary>
        private readonly ConcurrentDictionary<string, IRepositoryCommand> _commandsHistory 
            = new ConcurrentDictionary<string, IRepositoryCommand>();
        /// <summary>
        /// Per-user queues keyed by user ID. They hold commands that already have an id but are in
        /// neither the history nor a repository queue.
        /// </summary>
        private readonly ConcurrentDictionary<string, ConcurrentQueue<IRepositoryCommand>> _commandBuffer 
            = new ConcurrentDictionary<string, ConcurrentQueue<IRepositoryCommand>>();
        private readonly ConcurrentDictionary<string, string> _commandPackageLastError 
            = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Latest id each user ID submitted through CommandExecution. Sub-commands do not update
        /// it.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> LastCommand 
            = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Next id to hand out.
        /// </summary>
        private long _commandId;
        /// <summary>
        /// Cleanup cursor: the lowest id RemoveOldCommand has not yet handled.
        /// </summary>
        private long _lastRemoveCommandID;
        /// <summary>
        /// Named, so only one RemoveOldCommand walk holds it at a time, and other processes on the
        /// machine opening the same name share it.
        /// </summary>
        System.Threading.Mutex _mutex = new System.Threading.Mutex(false, "RemoveFHMutex");

        /// <summary>
        /// Guards the boundary checks in GetId.
        /// </summary>
        private object _locker = new object();
        private ILogger _commandLogger;
        /// <summary>
        /// Counter behind NewPackageID, separate from command ids.
        /// </summary>
        private long _packageID;

        /// <summary>
        /// Main command queue per repository, drained in FIFO order.
        /// </summary>
        private readonly ConcurrentDictionary<int, ConcurrentQueue<IRepositoryCommand>> _repositoryesCommands
            = new ConcurrentDictionary<int, ConcurrentQueue<IRepositoryCommand>>();
        /// <summary>
        /// Sub-command queue per repository, emptied after each main command is run.
        /// </summary>
        private readonly ConcurrentDictionary<int, ConcurrentQueue<IRepositoryCommand>> _repositoryesSubCommands
            = new ConcurrentDictionary<int, ConcurrentQueue<IRepositoryCommand>>();
        /// <summary>
        /// Rollback registry: per repository, successful commands that carry both a
        /// CancellationTokenSource and a RollbackCommand, grouped by that source. It is cleared for
        /// the repository each time its main queue empties.
        /// </summary>
        private readonly ConcurrentDictionary<int, Dictionary<CancellationTokenSource, List<IRepositoryCommand>>> _commands
            = new ConcurrentDictionary<int, Dictionary<CancellationTokenSource, List<IRepositoryCommand>>>();

        private readonly ServiceEventSystem _serviceEventSystem;

        /// <summary>
        /// Raised at the end of ExecuteCommand for every command run, success or failure. Wait
        /// listens to it.
        /// </summary>
        private event CommandComplitedDelegate CommandComplited;
        /// <summary>
        /// Raised by CommandExecution just before enqueueing. GetNextCommand listens to it, and
        /// sub-commands never raise it.
        /// </summary>
        private event CommandComplitedDelegate CommandAdd;

        /// <summary>
        /// Each read consumes a new id, e.g. "0" on the first read and "1" on the next.
        /// </summary>
        public string NewPackageID => GetId(ref _packageID);

        public RepoUtilityDriver(ILoggerFactory loggerFactory, IMemoryData memoryData, ServiceEventSystem eventSystem)
        {
            _loggerFactory = loggerFactory;
            _logger = loggerFactory.CreateLogger<RepoUtilityDriver>();

            _memoryData = memoryData;
            _serviceEventSystem = eventSystem;
            // Logger handed to every main command, whereas SubCommandExecution creates a fresh
            // logger of the same category per sub-command.
            _commandLogger = _loggerFactory.CreateLogger("Command");
        }

        public string GetLastUserCommandID(UserModel user)
        {
            // Returns the id stored by SetLastCommand, or an empty string if this user ID never
            // submitted through CommandExecution.
            if (LastCommand.ContainsKey(user.ID))
            {
                return LastCommand[user.ID];
            }
            return string.Empty;
        }

        /// <summary>
        /// Scans the whole history, keeping commands whose numeric id is at least minId and that
        /// pass the optional predicate. For example, ids "9", "10", "11" with minId 10 give "10"
        /// and "11"; an empty history gives an empty list.
        /// </summary>
        public List<IRepositoryCommand> GetCommandsHistory(long minId = 0, Func<IRepositoryCommand, bool>? func = null)
        {
            var lst = new List<IRepositoryCommand>();

            var commands = _commandsHistory.Select(pair => pair.Value);
            foreach (var command in commands)
            {
                if (long.Parse(command.CommandId) >= minId)
                {
                    if (func != null)
                    {
                        if (func(command))
                        {
                            lst.Add(command);
                        }
                    }
                    else
                    {
                        lst.Add(command);
                    }
                }
            }

            // Sorted numerically, because string order would put "10" before "9".
            lst = lst.OrderBy(c => long.Parse(c.CommandId)).ToList();

            return lst;
        }

        /// <summary>
        /// Long-poll: returns at once with every matching history command newer than preId, or else
        /// waits with no timeout for the next matching command raised through CommandAdd. For
        /// example, preId "5" with history ids 4, 6 and 7 returns 6 and 7.
        /// </summary>
        public async Task<(bool IsComplited, List<IRepositoryCommand> Commands)> GetNextCommand(
            string preId, Func<IRepositoryCommand, bool>? func = null)
        {
            long lpreId = -1;
            var result = new List<IRepositoryCommand>();

            // A non-numeric id returns (false, empty list) without waiting.
            if (!long.TryParse(preId, out lpreId))
            {
                _logger.LogInfo($"Не верный ID комманды: '{preId}'");
                return (false, result);
            }

            // Negative ids clamp to -1 so the search starts at id 0.
            if (lpreId < 0)
            {
                lpreId = -1;
            }

            var list = GetCommandsHistory(lpreId + 1);
            if (func != null)
            {
                list = list.Where(com => func(com)).ToList();
            }

            if (list.Count > 0)
            {
                return (true, list);
            }

            // A result set here carries only the single command that triggered the handler.
            var tcs = new TaskCompletionSource<(bool, List<IRepositoryCommand>)>();
            // Runs on the thread calling CommandExecution, before that command is enqueued, so the
            // command it returns may still be InQueue. TrySetResult ignores every later match.
            CommandComplitedDelegate handler = (command) =>
            {
                var res = new List<IRepositoryCommand>();
                if (long.Parse(command.CommandId) > lpreId)
                {
                    if (func == null || func(command))
                    {
                        res.Add(command);
                        tcs.TrySetResult((true, res));
                    }
                }

                return;
            };

            this.CommandAdd += handler;
            try
            {
                var res = await tcs.Task; // Ожидание у микрофона :-)
                return res;
            }
            finally
            {
                // Unsubscribing in finally keeps a finished poll from receiving further commands.
                this.CommandAdd -= handler;
            }
        }

        /// <summary>
        /// Creates the user's queue on first use and assigns the id now, so the caller can hold an
        /// id before BufferExecution submits the command. Until then GetCommandById returns null
        /// for it.
        /// </summary>
        public string AddCommandInBuffer(UserModel user, IRepositoryCommand command, bool useRollback = false)
        {
            if (!_commandBuffer.ContainsKey(user.ID))
            {
                _commandBuffer.TryAdd(user.ID, new ConcurrentQueue<IRepositoryCommand>());
            }

            if (_commandBuffer.TryGetValue(user.ID, out var buf))
            {
                command.CommandId = this.GetId(ref _commandId);
                buf.Enqueue(command);
            }

            return command.CommandId;
        }

        /// <summary>
        /// Iterator: nothing runs until it is enumerated. Each step dequeues one command and
        /// submits it via CommandExecution, which keeps the id given at buffering. Stopping early
        /// leaves the rest buffered, and an unknown user yields nothing.
        /// </summary>
        public IEnumerable<string> BufferExecution(UserModel user)
        {
            if (_commandBuffer.TryGetValue(user.ID, out var buf))
            {
                while (buf.TryDequeue(out var command))
                {
                    yield return this.CommandExecution(command);
                }
            }
        }

        public void ClearUserBuffer(UserModel user)
        {
            if (_commandBuffer.TryGetValue(user.ID, out var buf))
            {
                // Cleared commands never enter the history. RemoveOldCommand skips their ids once
                // no buffer holds them.
                buf.Clear();
            }
        }
        /// <summary>
        /// Registers the command and hands its repository a run request. It returns the command id,
        /// which can be used with Wait, GetCommandById or GetCommandStateById.
        /// </summary>
        public string CommandExecution(IRepositoryCommand command)
        {
            int repoID = command.RepositoryID;
            string commandId = string.Empty;

            // Queue and lock are created on the first submission for a repository id.
            if (!_repositoryesCommands.ContainsKey(repoID))
            {
                _repositoryesCommands.TryAdd(repoID, new ConcurrentQueue<IRepositoryCommand>());
            }

            if (!_repoLocks.ContainsKey(repoID))
            {
                _repoLocks.TryAdd(repoID, new object());
            }

            if (_repositoryesCommands.TryGetValue(repoID, out var queue))
            {
                // Buffered commands keep their id, and others get the next one.
                if (string.IsNullOrEmpty(command.CommandId))
                {
                    commandId = this.GetId(ref _commandId);
                }
                else
                {
                    commandId = command.CommandId;
                }

                command.CommandDriver = this;
                command.Logger = _commandLogger;
                command.CommandId = commandId;
                // InQueue marks the command as not yet run. RemoveOldCommand stops its walk at
                // such a command.
                command.CommandState = CommandState.InQueue;
                _commandsHistory.TryAdd(commandId, command);

                // Raised before the enqueue, so a long-poller can receive the command before any
                // drain task can dequeue it.
                CommandAdd?.Invoke(command);
                queue.Enqueue(command);
            }

            SetLastCommand(command);
            // Must follow the enqueue, since the drain task it may start looks for commands in the
            // queue.
            StartExecuting(repoID);
            return commandId;
        }

        /// <summary>
        /// On the first call for a repository, creates its CommandCount with two handlers: one
        /// drains the queue and one prunes history. Every call increments, but only a rise from 0
        /// to 1 raises OnNotZerro. A count of 0 going to 1 starts both tasks, while 1 going to 2
        /// starts none, because the running drain will reach the new command.
        /// </summary>
        private void StartExecuting(int repoId)
        {
            if (!_commandsCountToRepository.ContainsKey(repoId))
            {
                _commandsCountToRepository.TryAdd(repoId, new CommandCount()
                {
                    OnNotZerro = (object? sender, EventArgs args) =>
                    {
                        // Task.Run keeps the submitting caller from blocking on the drain.
                        Task.Run(() =>
                        {
                            ExecutionQueue(repoId);
                        });

                    }
                });
                _commandsCountToRepository[repoId].OnNotZerro += (object? sender, EventArgs args) =>
                {
                    Task.Run(() =>
                    {
                        RemoveOldCommand();
                    });

                };
            }

            _commandsCountToRepository[repoId].Increment();
        }

        /// <summary>
        /// Same flow as CommandExecution, but into the sub-command queue. The user is replaced, no
        /// CommandAdd is raised and no last command is recorded. Sub-commands run only after a main
        /// command inside ExecutionQueue.
        /// </summary>
        public string SubCommandExecution(IRepositoryCommand command)
        {
            int repoID = command.RepositoryID;
            string commandId = string.Empty;

            if (!_repositoryesSubCommands.ContainsKey(repoID))
            {
                _repositoryesSubCommands.TryAdd(repoID, new ConcurrentQueue<IRepositoryCommand>());
            }

            if (!_repoLocks.ContainsKey(repoID))
            {
                _repoLocks.TryAdd(repoID, new object());
            }

            if (_repositoryesSubCommands.TryGetValue(repoID, out var quiue))
            {
                if (string.IsNullOrEmpty(command.CommandId))
                {
                    commandId = this.GetId(ref _commandId);
                }
                else
                {
                    commandId = command.CommandId;
                }

                // The new user carries only the suffixed login, so the original user ID is not
                // passed on to EcxecuteCommand.
                command.User = new UserModel()
                {
                    Login = (command.User?.Login ?? string.Empty) + SUB_COMMAND_USER_LOGIN,
                };
                command.CommandDriver = this;
                command.Logger = _loggerFactory.CreateLogger("Command");
                command.CommandId = commandId;
                command.CommandState = CommandState.InQueue;
                _commandsHistory.TryAdd(commandId, command);

                quiue.Enqueue(command);
            }

            StartExecuting(repoID);
            return commandId;
        }

        /// <summary>
        /// Null for ids never submitted or already pruned.
        /// </summary>
        public IRepositoryCommand GetCommandById(string id)
        {
            if (_commandsHistory.TryGetValue(id, out var command))
            {
                return command;
            }

            return null;
        }

        public CommandState GetCommandStateById(string id)
        {
            if (_commandsHistory.TryGetValue(id, out var command))
            {
                return command.CommandState;
            }

            // Unknown and pruned ids both report Non.
            return CommandState.Non;
        }

        /// <summary>
        /// Returns false only for an unknown id. It returns true when the command has already
        /// finished, when the completion event arrives, or when the timer fires after maxSecond
        /// (default 900 s). Because a timeout also gives true, callers must check
        /// GetCommandStateById to learn the outcome.
        /// </summary>
        public async Task<bool> Wait(string id, int maxSecond = 15 * 60)
        {
            if (!_commandsHistory.ContainsKey(id))
            {
                return false;
            }

            // Если команда уже выполнена
            if (_commandsHistory[id].CommandState == CommandState.Complite ||
                _commandsHistory[id].CommandState == CommandState.Error)
            {
                return true;
            }

            var tcs = new TaskCompletionSource<bool>();

            // The interval is in milliseconds: the 900 s default becomes 900000 ms.
            var timer = new System.Timers.Timer(maxSecond * 1000);
            timer.Elapsed += (sender, e) =>
            {
                tcs.TrySetResult(true);
            };
            timer.Start();

            // Обработчик для события
            CommandComplitedDelegate handler = (command) =>
            {
                // Matches on the id string. ExecuteCommand raises the event after setting the
                // final state and result.
                if (command.CommandId == id)
                {
                    tcs.TrySetResult(true);
                }

                return;

            };

            // Подписка на событие
            this.CommandComplited += handler;

            try
            {
                // Ожидание завершения задачи
                bool result = await tcs.Task; // Ожидание у микрофона :-)
                return result;
            }
            finally
            {
                // Отписаться от события, чтобы избежать утечек памяти
                this.CommandComplited -= handler;
                timer.Stop();
                timer.Dispose();
            }
        }

        /// <summary>
        /// Returns the current counter value and advances it. For example, with _commandId 41 this
        /// returns "41" and leaves 42. The boundary checks run under _locker, and the increment
        /// itself is atomic through Interlocked.
        /// </summary>
        private string GetId(ref long id)
        {
            lock (_locker)
            {
                if (id == long.MaxValue)
                {
                    id = long.MinValue;
                }

                if (id == long.MinValue)
                {
                    id = long.MaxValue;
                }
            }

            long result = Interlocked.Increment(ref id) - 1;
            string str_res = result.ToString();

            return str_res;
        }

        /// <summary>
        /// Fetches the repository, checks access, validates, executes and writes the repository
        /// back. Every failure is reported in the returned CommandResult rather than thrown. The
        /// timing variables stay -1 for any stage that was not reached.
        /// </summary>
        private async Task<CommandResult> EcxecuteCommand(IRepositoryCommand command)
        {
            var startExec = DateTime.Now;
            double validateTime = -1;
            double executeTime = -1;
            double mainBlockTime = -1;
            double successTime = -1;

            var resultExe = new CommandResult() { IsExecute = true, ErMess = string.Empty };

            if (command.User == null)
            {
                // A placeholder user keeps User.ID usable for the memory-data calls below.
                command.User = new UserModel() { ID = "NoName" };
            }

            // Время на получение репозитория из памяти
            var startGetRepoDateTime = DateTime.Now;
            var repo = _memoryData.GetRepository(command.RepositoryID, command.User.ID);

            // The finally disposes the repository on every path, including the not-found result.
            try
            {
                // Время на получение репозитория из памяти
                double getRepoTime = DateTime.Now.Subtract(startGetRepoDateTime).TotalMilliseconds;

                if (repo == null)
                {
                    resultExe.IsExecute = false;
                    resultExe.ErMess = $"Репозиторий не найден.";
                }
                else
                {
                    command.Repository = repo;

                    int lastErr = 0;
                    // With Program.RepoAuthentication on, the repository path is mapped with its
                    // own credentials. A nonzero return skips the command as an access failure.
                    if (Program.RepoAuthentication)
                    {
                        lastErr = Utilities.Network.NetworkDrive.MapNetworkDrive(repo.Path, repo.Login, repo.GetPassword());
                    }

                    var startMainBlick = DateTime.Now;
                    // Both a successful mapping and an existing directory are required. Otherwise
                    // the repository is marked unavailable.
                    if (lastErr == 0 && System.IO.Directory.Exists(repo.Path))
                    {
                        _logger?.LogDebug($"Пользователь {command.User} запустил выполнение команды '{command}'");

                        var startValidate = DateTime.Now;
                        var resultVal = command.Validate();

                        validateTime = DateTime.Now.Subtract(startValidate).TotalMilliseconds;

                        if (resultVal.IsExecute)
                        {

                            var startExecuteTime = DateTime.Now;
                            // Execute runs on the thread pool and is awaited. An exception from it
                            // becomes a failed resultVal, so it takes the same error path as a
                            // reported failure.
                            await Task.Run(async () =>
                            {

                                try
                                {
                                    resultVal = command.Execute();
                                }
                                catch (Exception ex)
                                {
                                    resultVal.IsExecute = false;
                                    resultVal.ErMess = ex.Message;
                                }

                                var startSuccess = DateTime.Now;
                                if (resultVal.IsExecute)
                                {
                                    _logger?.LogDebug($"Пользователь {command.User} выполнил команду '{command}'");

                                    // Only a successful Execute is written back. If the write
                                    // fails, the memory data's last error for this user is
                                    // appended.
                                    if (!await _memoryData.UpdateRepositoryAsync(command.Repository, command.User.ID))
                                    {
                                        resultExe.IsExecute = false;
                                        resultExe.ErMess += "Обновление данных репозитория не удалось. \n" +
                                            $"\t{_memoryData.GetLastErrorMessage(command.User.ID)}";
                                    }
                                }
                                else
                                {
                                    resultExe.IsExecute = false;
                                    resultExe.ErrorCode = ResultErrorCode.ExecuteError;
                                    resultExe.ErMess += "Ошибка во время выполнения команды (" + command.ToString() + "): \n\t" + resultVal.ErMess;
                                    _logger?.LogError(resultExe.ErMess);

                                }
                                successTime = DateTime.Now.Subtract(startSuccess).TotalMilliseconds;
                                return;
                            });
                            executeTime = DateTime.Now.Subtract(startExecuteTime).TotalMilliseconds;
                        }
                        else
                        {
                            resultExe.IsExecute = false;

                            //Если ошибка файла, то вернуть объект ошибки
                            if (resultVal.ErrorCode == ResultErrorCode.FileError)
                            {
                                resultExe.ErrorCode = resultVal.ErrorCode;
                            }
                            else
                            {
                                resultExe.ErrorCode = ResultErrorCode.ValidateError;
                            }

                            resultExe.ErMess += "Не возможно завершить операцию: \n" + resultVal.ErMess;
                            resultExe.IsBreak = resultVal.IsBreak;
                        }
                        // The repository is marked available even when validation fails, since it
                        // was reached.
                        _memoryData.SetAvailable(command.RepositoryID, true);
                    }
                    else
                    {
                        _memoryData.SetAvailable(command.RepositoryID, false);
                        resultExe.IsExecute = false;
                        resultExe.ErMess = $"Не удалось получить доступ.";
                        command.CommandDescription += " - " + resultExe.ErMess;
                    }

                    mainBlockTime = DateTime.Now.Subtract(startMainBlick).TotalMilliseconds;
                    if (Program.RepoAuthentication)
                    {
                        // The connection is closed after the main block whatever the outcome.
                        lastErr = Utilities.Network.NetworkDrive.CloseConnection(repo.Path);
                    }
                }

                double execTime = DateTime.Now.Subtract(startExec).TotalMilliseconds;

                if (resultExe.IsExecute == false)
                {
                    // A failure cancels the command's token source, which other commands of the
                    // same rollback group share.
                    command.CancellationTokenSource?.Cancel();
                }

                _logger?.LogTrace("Время выполнения команды {}:" +
                    "\n\tВсего: {} мс." +
                    "\n\tВалидация: {} мс." +
                    "\n\tВыполнение: {} мс." +
                    "\n\tПолучение репозитория: {} мс." +
                    "\n\tОсновной блок: {}" +
                    "\n\tОбработка результата: {}",
                            command, execTime, validateTime, executeTime, getRepoTime, mainBlockTime, successTime);

                return resultExe;
            }
            finally
            {
                repo?.Dispose();
            }
        }
        /// <summary>
        /// Holds the repository lock for the whole drain. After each main command, the entire
        /// sub-command queue runs, so rollbacks queued by a failed command run before the next main
        /// command. When the main queue is empty, the repository's rollback registry is dropped, so
        /// groups never span two drains.
        /// </summary>
        private void ExecutionQueue(int repoID)
        {
            if (_repoLocks.TryGetValue(repoID, out var repoLock))
            {
                lock (repoLock)
                {
                    if (_repositoryesCommands.TryGetValue(repoID, out var quiue))
                    {
                        // Запуск выполнения команд в очереди. Если очередь пуста, снять блокировку.
                        while (true)
                        {
                            if (quiue.TryDequeue(out var command))
                            {
                                // Synchronous: the next command is dequeued only after this one
                                // finishes, which keeps per-repository order.
                                ExecuteCommand(repoID, command);

                                // Если есть команды в дополнении, то выполнить.
                                command.Repository = null;
                                if (_repositoryesSubCommands.TryGetValue(repoID, out var quiueSub))
                                {
                                    while (quiueSub.TryDequeue(out var subCommand))
                                    {
                                        ExecuteCommand(repoID, subCommand);

                                        subCommand.Repository = null;
                                    }
                                }
                            }
                            else
                            {
                                break;
                            }
                        }

                        if (_commands.ContainsKey(repoID))
                        {
                            _commands[repoID].Clear();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs one command, sets its final state and, on failure, triggers rollback of its group.
        /// It blocks on EcxecuteCommand through .Result, keeping the drain thread on this command.
        /// </summary>
        private void ExecuteCommand(int repoID, IRepositoryCommand command)
        {
            command.CommandState = CommandState.InProcess;
            command.LaunchTime = DateTime.Now;

            var resultExe = new CommandResult();
            try
            {
                // A command flagged IsBreack is not run and is reported with CommandBreak.
                if (!command.IsBreack)
                {
                    resultExe = EcxecuteCommand(command).Result;
                }
                else
                {
                    resultExe.ErMess = "Комманда не будет выполнена т.к. ее выполнение было отменено.";
                    resultExe.ErrorCode = ResultErrorCode.CommandBreak;
                    resultExe.IsExecute = false;
                }
            }
            catch (Exception ex)
            {
                //Если произошла ошибка то записать её в результат выполнения
                resultExe.ErMess = ex.Message;
                resultExe.IsExecute = false;
                _logger?.LogWarning("Комманда {} для репозитория {} не была выполнена!\n{ex}", command, command.RepositoryID, ex);
            }
            finally
            {
                // Decremented in finally, so the count falls even when execution throws. That lets
                // a later submission from zero start a new drain.
                _commandsCountToRepository[repoID].Decrement();
            }

            if (resultExe.IsExecute)
            {
                command.CommandState = CommandState.Complite;
                _serviceEventSystem.Activate("CommandComplite", new SESEventArgs() 
                { 
                    EventName = "CommandComplite",
                });

                // Only commands that can be undone and belong to a group are registered for
                // rollback.
                if (command.CancellationTokenSource != null && command.RollbackCommand != null)
                {
                    if (!_commands.ContainsKey(repoID))
                    {
                        _commands[repoID] = new Dictionary<CancellationTokenSource, List<IRepositoryCommand>>();
                    }

                    if (!_commands[repoID].ContainsKey(command.CancellationTokenSource))
                    {
                        _commands[repoID][command.CancellationTokenSource] = new List<IRepositoryCommand>();
                    }

                    _commands[repoID][command.CancellationTokenSource].Add(command);
                }
            }
            else
            {
                _logger?.LogDebug(resultExe.ErMess);
                command.CommandState = CommandState.Error;
                // Error is set before the rollback is queued.
                CommandRollbackToken(repoID, command);
            }

            command.CommandResult = resultExe;
            command.ResultMessage = resultExe.ErMess;

            // Raised after the result is stored, so Wait callers see the final state and message.
            CommandComplited?.Invoke(command);
        }
        /// <summary>
        /// If a failed command has a token source, each earlier successful command in the same
        /// group has its RollbackCommand queued as a sub-command, in the order they succeeded. The
        /// group is then cleared, so a second failure does not repeat them. The failed command
        /// itself was never registered.
        /// </summary>
        private void CommandRollbackToken(int id, IRepositoryCommand command)
        {
            if (command.CancellationTokenSource == null)
            {
                return;
            }

            _logger?.LogError("Ошибка во времы выполнения команды '" + command + "'. Поытка откатить изменения.");

            if (_commands.ContainsKey(id) &&
                _commands[id].ContainsKey(command.CancellationTokenSource))
            {
                foreach (var com in _commands[id][command.CancellationTokenSource])
                {
                    if (com.RollbackCommand != null)
                    {
                        _logger?.LogInformation("Выполнение Rollback комманды: $" + com.RollbackCommand);
                        SubCommandExecution(com.RollbackCommand);
                    }
                }

                _commands[id][command.CancellationTokenSource].Clear();
            }
        }

        /// <summary>
        /// Walks the history in id order from the last removed id. Each entry is removed 30 minutes
        /// after its LaunchTime, sleeping until then. Ids that never reached history are skipped,
        /// and the walk stops at a command still waiting in a queue or buffer. Example: launched at
        /// 10:00, removed no earlier than 10:30.
        /// </summary>
        private void RemoveOldCommand()
        {
            // Waits up to 1 s, and returns without work if another walk holds the mutex. A Mutex
            // belongs to the thread that took it, so the walk sleeps synchronously and releases on
            // the same thread.
            if (_mutex.WaitOne(1000))
            {
                // Stops once the cursor reaches the next unassigned id.
                while (_lastRemoveCommandID < Interlocked.Read(ref _commandId))
                {
                    var id = _lastRemoveCommandID.ToString();
                    if (!_commandsHistory.TryGetValue(id, out var command))
                    {
                        // An id still in a user buffer may enter the history later, so the walk
                        // stops rather than skipping it.
                        if (_commandBuffer.Values.Any(q => q.Any(c => c.CommandId == id)))
                            break;
                        Interlocked.Increment(ref _lastRemoveCommandID);
                        continue;
                    }
                    if (command.CommandState == CommandState.InQueue)
                        break;
                    // A LaunchTime more than 30 minutes old gives a negative span, so removal is
                    // immediate.
                    var time = command.LaunchTime.AddMinutes(30);
                    var resTime = time.Subtract(DateTime.Now);
                    if (resTime > TimeSpan.Zero)
                        Task.Delay(resTime).Wait();
                    RemoveFromHistory(id);
                    Interlocked.Increment(ref _lastRemoveCommandID);
                }
                _mutex.ReleaseMutex();

                // Forces a full collection after the walk so removed commands can be reclaimed.
                GC.Collect();
            }
        }

        private void RemoveFromHistory(string commandID)
        {
            if (_commandsHistory.TryRemove(commandID, out var cmd))
            {
                // With _commandId 10 and cursor 3 while removing "3", this logs 10 - 3 - 1 = 6,
                // the ids 4 through 9 above it.
                _logger?.LogDebug($"Удалена {commandID}, Осталось в истории: {_commandId - _lastRemoveCommandID - 1}");
            }
        }

        /// <summary>
        /// Skips commands without a user. TryUpdate compares against the value just read, so a
        /// concurrent change in between turns it into a no-op.
        /// </summary>
        private void SetLastCommand(IRepositoryCommand command)
        {
            if (command.User == null)
            {
                return;
            }

            if (!LastCommand.ContainsKey(command.User.ID))
            {
                LastCommand.TryAdd(command.User.ID, command.CommandId);
            }
            else
            {
                LastCommand.TryUpdate(command.User.ID, command.CommandId, LastCommand[command.User.ID]);
            }
        }
    }

    /// <summary>
    /// Thread-safe counter that raises OnNotZerro each time it rises from zero.
    /// </summary>
    public class CommandCount
    {
        private int _count;

        public EventHandler OnNotZerro;

        /// <summary>
        /// Returns the new count. For example, from 0 Interlocked gives 1, result becomes 0, the
        /// event fires, and 1 is returned.
        /// </summary>
        public int Increment()
        {
            int result = Interlocked.Increment(ref _count) - 1;

            if (result == 0)
            {
                OnNotZerro?.Invoke(this, EventArgs.Empty);
            }

            // Turns the prior value back into the new count.
            result = ++result;

            return result;
        }

        /// <summary>
        /// Returns the new count without raising anything at zero. The next Increment from zero
        /// fires OnNotZerro again.
        /// </summary>
        public int Decrement()
        {
            int result = Interlocked.Decrement(ref _count);

            return result;
        }
    }

    /// <summary>
    /// Payload passed to ServiceEventSystem.Activate. ExecuteCommand sets only EventName, leaving
    /// EventData null and OnTimer false.
    /// </summary>
    public class SESEventArgs : EventArgs
    {
        public string EventName { get; init; } = string.Empty;
        public object EventData { get; init; }
        public bool OnTimer { get; init; } = false;
    }

}
