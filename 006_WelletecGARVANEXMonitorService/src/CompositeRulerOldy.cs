/*
 * Moves hosts through the steps of composite tasks stored in PostgreSQL: it decides when a host
 * may leave its current step and sends it the next one. Two paths lead to the same decision in
 * NextStep. One is a host request through the public HostGoNext, which reads the host's passed and
 * waited path from the database. The other is a database notification handled by OnDBNotify and
 * TaskGoNextAsync, which loads every waiting host of a task into WaitingRoom and processes up to
 * three at a time. Units that cannot move yet stay in WaitingRoom, keyed by host and task id, and
 * a unit still inside its delay arms a timer that comes back through TryHostGoNext. Each unit's
 * locker and activation flag stop the two paths from handling one unit together, and SentSteps
 * stops a step already recorded for a host from being sent again.
 */
using System.Collections.Concurrent;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Npgsql;
using Welletec.GARVANEX.PGSQL;
using OpenTelemetry.Trace;
using Grpc.Core;
using Proto;

namespace Welletec.GARVANEX.MonitorService;

public class CompositeRulerOldy
{
    /// <summary>
    /// Engine used for the enabled check, the notification events, host and task reads, and marking
    /// hopeless steps.
    /// </summary>
    PGSQLEngine pgEngine;
    private readonly ILogger logger;
    /// <summary>
    /// Kept so that every CommandSender actor spawned in NextStep gets the same logger factory.
    /// </summary>
    private readonly ILoggerFactory loggerFactory;

    /// <summary>
    /// Все составные задачи в актуальные для мониторинга статусах (Running,Completing)
    /// </summary>
    public ConcurrentDictionary<int, CompositeTask> CompositeTasks = new();

    /// <summary>
    /// Составные единицы ожидающие перехода
    /// </summary>
    public ConcurrentDictionary<(int hostId,int taskId), CompositeUnit>  WaitingRoom = new ();

    /// <summary>
    /// Этапы, переданные хостам на выполнение: каждый передается хосту один раз, сколько бы запросов перехода ни пришло
    /// </summary>
    public ConcurrentDictionary<(int hostId, int taskId), DateTime> SentSteps = new();

    public void Start()
    {
    }

    /// <summary>
    /// Wiring happens here: CompositeInfo receives the engine's data method, both connect and
    /// reconnect reload the composite-task cache, and every database notification is routed to
    /// OnDBNotify.
    /// </summary>
    public CompositeRulerOldy(PGSQLEngine pgEngine, ILoggerFactory loggerFactory)
    {
        this.pgEngine = pgEngine;
        logger = loggerFactory.CreateLogger<CompositeRulerOldy>();
        this.loggerFactory = loggerFactory;
        CompositeInfo.SetDBDataMethod(pgEngine.GetDBData);
        pgEngine.ConnectNotify += (sender, eargs) => ReadCompositeTasksFromDB(); ;
        pgEngine.ReconnectNotify += (sender,  eargs) => ReadCompositeTasksFromDB();
        pgEngine.DBNotify += OnDBNotify;
    }

    /// <summary>
    /// Получено сообщение от базы postgers
    /// </summary>
    private async void OnDBNotify(object? sender, EventArgs eargs)
    {
        // Yields first, so the rest of the handler runs after the engine's event raiser has moved
        // on.
        await Task.Delay(10);
        // Only DBMessage senders are handled, and only when Parts has at least one element; the
        // channel name picks the action.
        if (sender is DBMessage info)
        {
            var dbChannel = info.Channel;
            var pyloadString = info.Payload;
            if (info.Parts.Length > 0)
            {
                try
                {
                    if (dbChannel == "task_next_step_enabled")
                    {
                        // A first part that is not numeric is ignored without a log entry.
                        if (int.TryParse(info.Parts[0], out int taskId))
                        {
                            CommonData.LogInfo(logger, $"CSRV: Получено уведомление 'task_next_step_enabled' => TaskGoNext({taskId})");
                            await TaskGoNextAsync(taskId, $"DBNotify task_next_step_enabled {taskId}");
                        }
                    }
                    else if (dbChannel == "task_composite_status" || dbChannel == "task_composite_restart")
                    {
                        // Acts only when the second part parses to exactly 2: parts "15" and "2"
                        // restart the steps of composite task 15, while "15" and "3" do nothing.
                        if (info.Parts.Length >= 2 &&
                            int.TryParse(info.Parts[0], out int id) &&
                            int.TryParse(info.Parts[1], out int part2) && part2 == 2)
                        {
                            await OnCompositeStatusChange(id, dbChannel, pyloadString);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged; the notification is dropped and not retried.
                    CommonData.LogError(logger, "Ошибка обработки DB сообщения " + dbChannel + ": " + ex.Message);
                }
            }
        }
    }

    /// <summary>
    /// Сделать перезапуск всех задач выполнения которых ожидает составное задание
    /// </summary>
    /// <param name="taskId">id составного задания</param>
    /// <param name="dbChannel">канал БД</param>
    /// <param name="payload">строка</param>
    private async Task OnCompositeStatusChange(int taskId, string dbChannel, string payload)
    {
        //Сделать перезапуск всех задач выполнения которых ожидает составное задание
        CompositeTask? task = ReadCompositeTaskFromDB(taskId);
        // A start task id with no composite task in the database is logged, and no step is
        // activated.
        if (task != null)
        {
            CommonData.LogInfo(logger, $"CSRV: Получено уведомление  {dbChannel} {payload} - перезапуск всех этапов составной задачи {task.Head}");

            // A task id can appear in more than one step, and the set lets each id through once:
            // for steps with ids 7, 8, 7, only 7 and 8 are activated.
            var processedTasks = new HashSet<int>();
            foreach (var step in task.Steps)
            {
                if (processedTasks.Add(step.TaskId))
                {
                    CommonData.LogInfo(logger, $"CSRV: >> Активация этапа TaskGoNext({step.TaskId}) {dbChannel} {payload}");
                    // Passing the task that was already read spares TaskGoNextAsync a second
                    // database read. The calls run one after another, and each waits until its
                    // units have been processed.
                    await TaskGoNextAsync(step.TaskId, dbChannel + " " + payload, task);
                }
            }
        }
        else
        {
            CommonData.LogError(logger, $"CSRV: Не найдено составное задание для taskId {taskId}");
        }
    }

    /// <summary>
    /// Запрос из Hoster перейти на следующий этап
    /// Все выполняется в Hoster-е.
    /// </summary>
    /// <param name="hostId">id Host-а</param>
    /// <param name="taskId">id задачи</param>
    /// <param name="source">Источник</param>
    public void HostGoNext(int hostId, int taskId, string source)
    {
        /*
        *  через HostGoNext получаем запрос на переход к следующей задаче (от Hosters). 
        *  Перед этим следующая задача назначается на выполнение (в командной таблице)
        *  Если наступило время перехода инициируем переход.
        *  А значит по композитной задаче информации еще нет, ее карту мы узнаем из БД
        */

        if (!WaitingRoom.TryGetValue((hostId, taskId), out CompositeUnit? compositeUnit))
        {
            // Created only when no unit exists yet for this host and task pair.
            compositeUnit = new(hostId, taskId);
            CommonData.LogInfo(logger, $"CSRV: HostGoNext({hostId},{taskId}): Добавлен в WaitingRoom CompositeUnit {compositeUnit} << {source}");
            // If another caller added a unit between the lookup and this add, that unit is used
            // instead, so both callers share one unit and its locker.
            if (!WaitingRoom.TryAdd((hostId, taskId), compositeUnit))
            {
                WaitingRoom.TryGetValue((hostId, taskId), out compositeUnit);
            }
        }

        // compositeUnit can be null here only if the unit was removed between the failed add and
        // the second lookup.
        if (compositeUnit != null)
        {
            TryHostGoNext(compositeUnit, source);
        }
    }

    /// <summary>
    /// Попытка перехода хоста к следующему состоянию
    /// </summary>
    /// <param name="compositeUnit"></param>
    /// <param name="source"></param>
    private void TryHostGoNext(CompositeUnit compositeUnit, string source)
    {
        // The unit's locker is held for the whole attempt. The nested HostGoNext and NextStep take
        // the same locker again, which Monitor allows on the same thread.
        lock (compositeUnit.locker)
        {
            // The activation flag is also checked by TryGoNextCompositeUnitAsync, which runs
            // without this lock, so each path skips a unit the other is handling.
            if (!compositeUnit.TryActivate())
            {
                CommonData.LogInfo(logger, $"CSRV: Переход для {compositeUnit} уже выполняется, пропускаем");
                return;
            }
            try
            {
                // True means the unit needs no more handling: the step was sent or was already
                // sent, the composite task stopped running, or the host was marked hopeless.
                if (HostGoNext(compositeUnit, source))
                {
                    CommonData.LogInfo(logger, $"CSRV: Успешно обработан и удален из WaitingRoom CompositeUnit {compositeUnit} << {source}");
                    WaitingRoom.TryRemove((compositeUnit.HostId, compositeUnit.TaskId), out _);
                }
                else if (!WaitingRoom.ContainsKey((compositeUnit.HostId, compositeUnit.TaskId)))
                {
                    // False keeps the unit waiting. It is re-added when it is no longer in
                    // WaitingRoom, for example when it came from a timer, so a later notification
                    // can retry it.
                    CommonData.LogInfo(logger, $"CSRV: TryHostGoNext({compositeUnit}): Добавлен в WaitingRoom CompositeUnit {compositeUnit} << {source}");
                    WaitingRoom.TryAdd((compositeUnit.HostId, compositeUnit.TaskId), compositeUnit);
                }
            }
            finally
            {
                // Runs even when HostGoNext throws, so the unit is not left active. The exception
                // still reaches the caller because there is no catch.
                compositeUnit.Deactivate(); // снимаем флаг
            }
        }
    }

    /// <summary>
    /// Обработка состояния ожидания хоста.
    /// В этом состоянии другие задачи ставятся на выполнение и ожидается их реализация.
    /// </summary>
    /// <param name="taskId">id задачи</param>
    /// <param name="source">источник</param>
    private async Task TaskGoNextAsync(int taskId, string source, CompositeTask? task = null)
    {
        // While the engine is disabled, notifications do nothing.
        if (!pgEngine.Enabled)
        {
            return;
        }

        try
        {
            // A task passed by the caller is used as it is; otherwise the task is loaded from the
            // database together with fresh step results.
            task ??= ReadCompositeTaskFromDB(taskId);
            if (task != null)
            {
                CompositeTaskStep? currentTaskStep = task.Steps.Find(step => step.TaskId == taskId);
                // The last step of the task has no next step, so nothing moves past it.
                CompositeTaskStep? nextTaskStep = task.NextStep(taskId);

                if (currentTaskStep != null && nextTaskStep != null)
                {
                    // A missing result, task info or conditions object counts as disabled.
                    if (currentTaskStep.TaskInfoResult?.TaskInfo?.NextStepConditions?.NextStepEnabled ?? false)
                    {
                        // Units are created first for every host that still has waited steps, so
                        // hosts that never called HostGoNext are handled too.
                        LoadWaitingRoom(taskId, source);

                        // The snapshot is taken after loading; units added later wait for the next
                        // notification or host request.
                        var unitsToProcess = WaitingRoom.Where(u => u.Key.taskId == taskId).ToList();

                        CommonData.LogInfo(logger, $"CSRV: TaskGoNext({taskId}): Найдено {unitsToProcess.Count} composite units для перехода");

                        // At most three units are processed at once, and each one runs NextStep
                        // under its own locker.
                        var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = 3 };
                        await Parallel.ForEachAsync(unitsToProcess, parallelOptions, async (keyPair, ct) =>
                        {
                            await TryGoNextCompositeUnitAsync(keyPair.Value, currentTaskStep, nextTaskStep, source);
                        });
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so OnCompositeStatusChange goes on with its next
            // step.
            CommonData.LogError(logger, $"CSRV: Ошибка в CompositeRuler.TaskGoNext({taskId}): {ex.Message}");
        }
    }

    /// <summary>
    /// Moves one unit on the notification path. The host steps come from CompositeInfo by host and
    /// task id, not from the host's passed and waited path, and the unit leaves WaitingRoom only
    /// when NextStep returns true.
    /// </summary>
    private async Task TryGoNextCompositeUnitAsync(CompositeUnit compositeUnit, CompositeTaskStep currentTaskStep, CompositeTaskStep nextTaskStep, string source)
    {
        // A unit that is active in TryHostGoNext or in another call is skipped and stays in
        // WaitingRoom.
        if (!compositeUnit.TryActivate())
        {
            return; // уже выполняется
        }
        try
        {
            CompositeHostStep? currentHostStep = CompositeInfo.GetCompositeHostStep(compositeUnit.HostId, compositeUnit.TaskId);
            CompositeHostStep? nextHostStep = CompositeInfo.GetCompositeHostStep(compositeUnit.HostId, nextTaskStep.TaskId);

            // Nothing happens unless the host's step for the next task is in a waited status.
            if (currentHostStep != null && nextHostStep != null && nextHostStep.Status.Waited())
            {
                bool goNext = NextStep(compositeUnit, currentTaskStep, nextTaskStep, currentHostStep, nextHostStep, source);
                if (goNext)
                {
                    WaitingRoom.TryRemove((compositeUnit.HostId, compositeUnit.TaskId), out _);
                    CommonData.LogInfo(logger, $"CSRV: Удален из WaitingRoom CompositeUnit {compositeUnit} (обработка завершена, TryGoNextCompositeUnitAsync)");
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are confined to this unit, so the other units in the parallel loop carry on.
            CommonData.LogError(logger, $"CSRV: Ошибка обработки CompositeUnit {compositeUnit}: {ex.Message}");
        }
        finally
        {
            compositeUnit.Deactivate(); // обязательно в finally
        }
    }

    /// <summary>
    /// Загрузить WaitingRoom
    /// </summary>
    /// <param name="taskId">id задачи</param>
    /// <param name="source">Источник</param>
    private void LoadWaitingRoom(int taskId, string source)
    {
        // Requests the composite hosts of this task with 0 as the host id. Each returned host
        // whose path still has waited steps gets a unit, unless one exists already.
        List<CompositeHost>? compositeHosts = CompositeInfo.GetCompositeHost(0, taskId);
        if (compositeHosts != null)
        {
            foreach (CompositeHost compHost in compositeHosts)
            {
                if (compHost.Path.Waited.Count() > 0)
                {
                    // A unit added by another thread between this check and TryAdd is kept,
                    // because TryAdd does not overwrite it.
                    if (!WaitingRoom.ContainsKey((compHost.HostId, taskId)))
                    {
                        CompositeUnit compositeUnit = new(compHost.HostId, taskId);
                        CommonData.LogInfo(logger, $"CSRV: LoadWaitingRoom({taskId}): Добавлен в WaitingRoom CompositeUnit {compositeUnit} << {source}");
                        WaitingRoom.TryAdd((compHost.HostId, taskId), compositeUnit);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by a unit's timer with the unit as sender. It retries the move through the locked
    /// TryHostGoNext path, which removes the unit from WaitingRoom on success.
    /// </summary>
    private void OnCompositeUnitTimer(object? sender, EventArgs eargs)
    {
        if (sender != null)
        {
            CompositeUnit? compositeUnit = sender as CompositeUnit;
            if (compositeUnit != null)
            {
                CommonData.LogInfo(logger, $"CSRV: Истек период ожидания для {compositeUnit}");
                TryHostGoNext(compositeUnit, $"CompositeUnit {compositeUnit}.Timer");
            }
        }
    }


    /// <summary>
    /// Обработка состояния исполнителя (например хоста)
    /// </summary>
    /// <param name="compositeUnit">Составная единица</param>
    /// <param name="source">Источник</param>
    /// <returns></returns>
    private bool HostGoNext(CompositeUnit compositeUnit, string source)
    {
        lock (compositeUnit.locker)
        {

            // With the engine disabled, the method falls through to false and the unit stays
            // waiting.
            if (pgEngine.Enabled)
            {
                // Получить последнее состояние исполнителя
                int taskId = compositeUnit.TaskId;
                int hostId = compositeUnit.HostId;

                // Заново обновить композитное состояние хоста из БД.
                CompositeHost? compositeHost = ReadCompositeHostFromDB(hostId, taskId);

                if (compositeHost != null)
                {
                    CommonData.LogInfo(logger, $"CSRV: HostGoNext({compositeUnit}): compositeHost: {compositeHost} >> {source}");

                    // The host's last passed step is its current one, and its first waited step is
                    // the one it moves to. A host with no passed step or no waited step has
                    // nothing to move.
                    CompositeHostStep? currentHostStep = compositeHost.Path.Passed.LastOrDefault();
                    CompositeHostStep? nextHostStep = compositeHost.Path.Waited.FirstOrDefault();

                    if (currentHostStep != null && nextHostStep != null &&
                        nextHostStep.Status.Waited()) // ожидание для действующих исполнителей, не ожидается только для резерва
                    {
                        CommonData.LogInfo(logger, $"CSRV: HostGoNext({compositeUnit} << {source})  - переход возможен");
                        //Ищем задачу-контейнер.
                        CompositeTask? compositeTask = ReadCompositeTaskFromDB(compositeHost.StartTaskId);
                        if (compositeTask != null)
                        {
                            CompositeTaskStep? compositeHead = compositeTask.Head;
                            if (compositeHead != null)
                            {
                                // Теоретически мы можем попадать в события для старых taskId, поэтому ищем но id задачи
                                CompositeTaskStep? currentTaskStep = compositeTask.Steps.Find(step => step.TaskId == currentHostStep.TaskId);
                                CompositeTaskStep? nextTaskStep = compositeTask.Steps.Find(step => step.TaskId == nextHostStep.TaskId);

                                if (nextTaskStep != null && currentTaskStep != null)
                                {
                                    CommonData.LogInfo(logger, $"CSRV: HostGoNext({compositeUnit}): текущий этап ({currentTaskStep.NextStepInfo}) следующий этап ({nextTaskStep.NextStepInfo}) << {source}");
                                    // Only the result of NextStep can make this method return
                                    // true.
                                    return NextStep(compositeUnit, currentTaskStep, nextTaskStep, currentHostStep, nextHostStep, $"HostGoNext << {source}");
                                }
                                else
                                    CommonData.LogError(logger, $"CSRV: HostGoNext({compositeUnit}): {(nextTaskStep == null ? $"nextTaskStep is null (taskId {nextHostStep.TaskId})" : "")} {(currentTaskStep == null ? $"currentTaskStep is null (taskId {currentHostStep.TaskId})" : "")}");
                            }
                            else
                            {
                                CommonData.LogError(logger, $"CSRV: HostGoNext({compositeUnit}): compositeHead не найден");
                            }
                        }
                        else
                        {
                            CommonData.LogError(logger, $"CSRV: {compositeUnit} compositeTask({compositeHost.StartTaskId}) не найден в БД");
                        }
                    }
                    else
                        CommonData.LogInfo(logger, $"CSRV: {compositeUnit} переход не требуется << {source}");
                }
            }
        }
        // Every path that does not reach NextStep ends here with false, which leaves the unit in
        // WaitingRoom.
        return false;
    }


    /// <summary>
    /// Обработка перехода
    /// </summary>
    /// <param name="currentTaskStep">Задача в которой находится Аgent </param>
    /// <param name="nextTaskStep">Задача которая есть следующей, или будет при переходе.</param>
    /// <param name="currentHostStep">Тукущее состояние исполнителя ЕГО задачи.</param>
    /// <param name="nextHostStep">Новое состояние Agent-а ЕГО задачи. Заполнено только при обработке Хоста </param>
    /// <param name="source">Источник события</param>
    /// <returns>Удалить из очереди WaitingRoom</returns>
    private bool NextStep(CompositeUnit compositeUnit, CompositeTaskStep currentTaskStep, CompositeTaskStep nextTaskStep, CompositeHostStep currentHostStep, CompositeHostStep nextHostStep, string source)
    {
        lock (compositeUnit.locker)
        {
            CommonData.LogInfo(logger, $"CSRV: NextStep({compositeUnit}): текущий этап: {currentTaskStep.NextStepInfo} следующий этап: {nextTaskStep.NextStepInfo} << {source}");
            // Both step results are re-read below, so the decision uses the current database state
            // rather than the results loaded earlier.
            if (nextTaskStep != null && currentTaskStep != null)
            {
                // Если составная задача перешла в другой статус - выход без выполнения действий перехода
                nextTaskStep.TaskInfoResult = CompositeInfo.GetTaskInfoResult(nextTaskStep.TaskId, 0);
                currentTaskStep.TaskInfoResult = CompositeInfo.GetTaskInfoResult(currentTaskStep.TaskId, 0);


                // Returning true drops the unit from WaitingRoom, because a composite task that
                // has stopped running no longer moves its hosts.
                if (currentTaskStep.TaskInfoResult != null && currentTaskStep.TaskInfoResult.TaskInfo.CompositeStatus != TaskRunState.Runned)
                {
                    CommonData.LogInfo(logger, $"CSRV: NextStep({compositeUnit}): составное задание не выполняется (CompositeStatus {currentTaskStep.TaskInfoResult.TaskInfo.CompositeStatus}) => выход(true) << {source}");
                    return true;
                }
                // status starts as false, so a disabled next-step flag or a missing result ends in
                // false below.
                bool status = false;
                if (nextTaskStep.TaskInfoResult != null && currentTaskStep.TaskInfoResult != null)
                {
                    if (currentTaskStep.TaskInfoResult.TaskInfo.NextStepConditions.NextStepEnabled)
                    {
                        CommonData.LogInfo(logger, $"CSRV: NextStep({compositeUnit}): NextStepEnabled = TRUE для taskId {currentTaskStep.TaskInfoResult.TaskInfo.TaskID}  << {source}");

                        // The enabled flag alone allows the move; the host's current status must
                        // then pass one of the two checks below.
                        status = true;
                        // Если таблица NextStepEnableStatus не пуста - наличие статуса в ней является критерием перехода
                        if (currentTaskStep.TaskInfoResult.TaskInfo.NextStepConditions.NextStepEnableStatus.Length > 0)
                        {
                            // Statuses are compared as integers. With NextStepEnableStatus {3, 5},
                            // a host in status 5 may move and a host in status 4 may not.
                            if (!currentTaskStep.TaskInfoResult.TaskInfo.NextStepConditions.NextStepEnableStatus.Contains((int)currentHostStep.Status))
                            {
                                CommonData.LogInfo(logger, $"CSRV: NextStep {compositeUnit}: Статус выполнения {currentHostStep.Status} не соответствует условиям перехода => выход(false)  << {source}");
                                status = false;
                            }
                        }
                        else
                        // Иначе должен быть завершен - или вернуть код 0 или быть в сообщении
                        {
                            if (!currentHostStep.Status.NormCompleted())
                            {
                                CommonData.LogInfo(logger, $"CSRV: NextStep {compositeUnit}: Статус выполнения {currentHostStep.Status} не соответствует условиям перехода => выход(false)  << {source}");
                                status = false;
                            }
                        }
                        // Хост, завершивший этап с результатом не из условий перехода, дальше не пойдет: его следующие этапы
                        // не будут выполнены (10)
                        if (!status && currentHostStep.Status.Completed())
                        {
                            // Returning true right after marking the later steps stops the unit
                            // from being retried.
                            pgEngine.SetHopelessSteps(compositeUnit.HostId, currentTaskStep.TaskId);
                            return true;
                        }
                        // Таймер проверяется, только если статус условия выполнен
                        if (status)
                        {
                            // Таймер (период ожидания перед переходом)
                            int offset = currentTaskStep.TaskInfoResult.TaskInfo.NextStepConditions.NextStepTimeOffset;
                            // An offset of zero or less means there is no waiting period.
                            if (offset > 0)
                            {
                                // The delay is checked until the unit's timer has fired. When TimeOff
                                // is set, this block is skipped and the move goes ahead without
                                // checking the delay again.
                                if (!compositeUnit.TimeOff)
                                {
                                    // The period counts from the host's status time. When that
                                    // time is missing it counts from now, so the full offset is
                                    // always waited.
                                    DateTime timerStart = (currentHostStep.StatusTime ?? DateTime.Now) + TimeSpan.FromSeconds(offset);
                                    TimeSpan timerPeriod = timerStart - DateTime.Now;
                                    // Rounded up, so the timer does not fire before the interval
                                    // has passed.
                                    int seconds = (int)Math.Ceiling(timerPeriod.TotalSeconds);
                                    // Example: offset 30 s and status set 10.4 s ago give a
                                    // timerStart 19.6 s ahead, so seconds is 20, status becomes
                                    // false and a 20 s timer is armed. Once the status is at least
                                    // 30 s old, seconds is 0 or less and the move goes ahead.
                                    status = seconds <= 0;
                                    if (!status)
                                    {
                                        string s = $"Интервал: {currentTaskStep.TaskInfoResult.TaskInfo.NextStepConditions.NextStepTimeOffset} сек.";
                                        s += " StatusTime " + (currentHostStep.StatusTime.HasValue ? currentHostStep.StatusTime.Value.ToString("HH:mm:ss") : "NULL");
                                        s += $" StartTime: {timerStart.ToString("HH:mm:ss")} Осталось: {seconds} сек.";
                                        CommonData.LogInfo(logger, $"CSRV: NextStep {compositeUnit}: {s} => таймер на {seconds} сек => выход(false)");
                                        // The timer is armed once per unit. When it fires, it
                                        // re-enters TryHostGoNext with the unit.
                                        if (!compositeUnit.TimerIsSet)
                                        {
                                            compositeUnit.TimerNotify += OnCompositeUnitTimer;
                                            compositeUnit.SetTimer(seconds);
                                        }
                                        // False keeps the unit in WaitingRoom until its timer or
                                        // another notification retries it.
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    else
                        CommonData.LogInfo(logger, $"CSRV: NextStep {compositeUnit}: NextStepEnabled = FALSE для task.Id {currentTaskStep.TaskInfoResult.TaskInfo.TaskID}  << {source}");
                }
                else
                    CommonData.LogError(logger, $"CSRV: NextStep {compositeUnit}: nextTaskStep({nextTaskStep.TaskId}).TaskInfoResult = {(nextTaskStep.TaskInfoResult == null ? "NULL" : "not null")} currentTaskStep({currentTaskStep.TaskId}).TaskInfoResul = {(currentTaskStep.TaskInfoResult == null ? "NULL" : "not null")}");

                if (status)
                {
                    // A next step with no command type is not sent; the method logs that the move
                    // is not allowed and returns false, even though the conditions passed.
                    if (nextTaskStep.TaskInfoResult.TaskInfo.CommandType != null)
                    {
                        // The first caller records the host and step pair. Any later caller finds
                        // the key and returns true without sending, so each recorded pair is sent
                        // only once.
                        if (!SentSteps.TryAdd((compositeUnit.HostId, nextTaskStep.TaskId), DateTime.Now))
                            return true;
                        CommonData.LogInfo(logger, $"CSRV: NextStep {compositeUnit}: переход разрешен => отправка задачи {nextTaskStep.TaskId} на хост {compositeUnit.HostId}  << {source}");

                        // The start time is converted to UTC because Timestamp.FromDateTime
                        // accepts only a UTC DateTime.
                        TASK nextTask = new TASK
                        {
                            TaskId = nextTaskStep.TaskId,
                            Type = (CommandType)nextTaskStep.TaskInfoResult.TaskInfo.CommandType.Value,
                            Parameters = nextTaskStep.TaskInfoResult.TaskInfo.Parameters,
                            StartAt = Timestamp.FromDateTime(nextTaskStep.TaskInfoResult.TaskInfo.StartAt.ToUniversalTime()),
                            Send = true
                        };
                        // Sending runs in a new actor with a unique name. Its supervisor strategy
                        // hands child failures to MonitorMessageDispatherStrategy.Decide, with a
                        // retry limit of 0.
                        Program._clientrootcontext.SpawnPrefix(
                            Props.FromProducer(() => new CommandSender(nextTask, compositeUnit.HostId, loggerFactory))
                            .WithChildSupervisorStrategy(new OneForOneStrategy((pid, reason) => MonitorMessageDispatherStrategy.Decide(pid, reason), 0, null))
                        , Guid.NewGuid().ToString());
                        // True is returned as soon as the actor is spawned, before the command has
                        // been delivered.
                        return true;
                    }
                }
                CommonData.LogInfo(logger, $"CSRV: NextStep {compositeUnit}: переход не разрешен => выход(false)  << {source}");
            }
            else
                CommonData.LogError(logger, $"CSRV: NextStep {compositeUnit} ошибка: nextTaskStep {(nextTaskStep == null ? "NULL" : "not null")} currentTaskStep {(currentTaskStep == null ? "NULL" : "not null")}");
        }
        return false;
    }


    /// <summary>
    /// Читает состояние составных задач из БД.
    /// </summary>
    private void ReadCompositeTasksFromDB()
    {
        // With the engine disabled, the cache is left as it is.
        if (pgEngine.Enabled)
        {
            // Содержит и head, и правильно упорядоченные steps (по addDate).
            List<CompositeTask>? compositeTasks = CompositeInfo.GetCompositeTasks();

            // A null result leaves the previous cache untouched; a non-null result replaces it
            // completely.
            if (compositeTasks != null)
            {
                CompositeTasks.Clear();
                foreach (CompositeTask task in compositeTasks)
                {
                    CompositeTaskStep? head = task.Head;
                    // Tasks without a head are skipped, because the head's task id is the cache
                    // key.
                    if (head != null)
                    {
                        //c. Для КАЖДОГО б получить состояние задачи:
                        foreach (CompositeTaskStep item in task.Steps)
                        {
                            // Every step gets its task result, so the cached tasks carry their
                            // step conditions.
                            item.TaskInfoResult = CompositeInfo.GetTaskInfoResult(item.TaskId);
                        }
                        CompositeTasks.TryAdd(head.TaskId, task);
                    }
                }
                CommonData.LogInfo(logger, $"Найдено составных заданий в статусе (2,3): {CompositeTasks.Count()}");
            }
            else
            {
                CommonData.LogInfo(logger, $"CSRV: ReadCompositeTasksFromDB: не найдены составные задачи");
            }
        }
    }

    /// <summary>
    /// Returns the first host the query yields, or null for a null or empty list; any further
    /// entries are ignored.
    /// </summary>
    private CompositeHost? ReadCompositeHostFromDB(int hostId, int taskId)
    {
        List<CompositeHost>? compositeHosts = CompositeInfo.GetCompositeHost(hostId, taskId);
        if (compositeHosts != null)
        {
            foreach (CompositeHost compositeHost in compositeHosts)
            {
                return compositeHost;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads the composite task for a start task id and fills every step's TaskInfoResult, so
    /// callers get current step conditions. When no task is found, the error is logged and null is
    /// returned.
    /// </summary>
    private CompositeTask? ReadCompositeTaskFromDB(int startTaskId)
    {
        //составная задача uuid которой совпадает с uuid запекаемой задачи
        CompositeTask? compositeTask = CompositeInfo.GetCompositeTask(startTaskId);
        if (compositeTask != null)
        {
            foreach (CompositeTaskStep item in compositeTask.Steps)
            {
                item.TaskInfoResult = CompositeInfo.GetTaskInfoResult(item.TaskId);
            }
            return compositeTask;
        }
        CommonData.LogError(logger, $"CSRV: ReadCompositeTaskFromDB({startTaskId}) = null");
        return null;
    }

}
