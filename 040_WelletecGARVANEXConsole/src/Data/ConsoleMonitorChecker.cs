/*
 * Tracks whether the monitor service responds and writes the result into the shared WorkSpace as
 * MonitorStatus and SlowMonitor. On start the actor schedules a ScheduleSignal to itself every 10
 * seconds. A MONITORCHECK arriving between ticks sets MonitorStatus true at once and marks the
 * current interval as detected. At each tick a detected interval updates SlowMonitor and clears
 * the miss count. An undetected interval increments the count, and MonitorStatus becomes false
 * once the count reaches a threshold that depends on whether the monitor process can be found on
 * this machine. The detection flag is cleared at every tick, so each interval needs its own
 * MONITORCHECK.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Grpc;
using Microsoft.Extensions.Logging;
using Proto;
using System;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Tick message with no data that the scheduler delivers to the checker every 10 seconds.
    /// </summary>
    public class ScheduleSignal //message for scheduler
    { }

    public class ConsoleMonitorChecker : IActor
    {
        private const string _processName = "Welletec.GARVANEX.MonitorService";

        private ILogger logger;


        private readonly WorkSpace _workSpace;
        /// <summary>
        /// Number of consecutive missed ticks allowed. It is set to 6 or 1 on each missed tick
        /// before the comparison.
        /// </summary>
        private int _maxCount = 3;
        /// <summary>
        /// Consecutive ticks without a MONITORCHECK. It is reset on a detected tick and when the
        /// threshold is reached.
        /// </summary>
        private int _count = 0;
        /// <summary>
        /// Start of the current measurement window. It is reset at start and at any tick that
        /// leaves _count at 0.
        /// </summary>
        private DateTime requestTime = DateTime.Now;

        private bool _detected = false;

        public ConsoleMonitorChecker(WorkSpace workSpace, ILoggerFactory loggerFatory)
        {
            _workSpace = workSpace;
            logger = loggerFatory?.CreateLogger<ConsoleMonitorChecker>();

        }
        public async Task ReceiveAsync(IContext context)
        {
            try
            {
                switch (context.Message)
                {
                    case Started _:

                        //запустить расписание (каждые 10 секунд)
                        var scheduler = new Proto.Timers.Scheduler(context);

                        this.requestTime = DateTime.Now;
                        // The first tick comes 10 seconds after start and then one comes every 10
                        // seconds. The timer belongs to this actor's context and stops with it.
                        scheduler.SendRepeatedly(
                                                    TimeSpan.FromSeconds(10),
                                                    TimeSpan.FromSeconds(10),
                                                    context.Self,
                                                    new ScheduleSignal()
                                                );

                        break;
                    case ScheduleSignal _:

                        if (_detected)
                        {
                            //медленный отклик монитора
                            var delay = DateTime.Now - this.requestTime;
                            // Delay is measured from requestTime, and more than 5 seconds sets
                            // SlowMonitor; otherwise it is cleared.
                            if (delay.TotalSeconds > 5) _workSpace.SlowMonitor = true; else _workSpace.SlowMonitor = false;
                            //мы его нашли (на пинг-запрос пришел пинг-ответ)
                            _count = 0;
                        }
                        else
                        {
                            //не нашли: если процесс монитора еще существует, допускаем 6 проверок без ответа, иначе одну
                            bool foundMonitorProcess =
                                OperatingSystem.IsLinux() ?
                                                            WelletecGARVANEXProcess.FindPsProcess(_processName, logger) :
                                                            WelletecGARVANEXProcess.FindWinProcess(_processName);

                            // Example: if the monitor process exists, six missed ticks (about 60
                            // seconds) pass before MonitorStatus turns false. If it does not
                            // exist, the first missed tick turns it false.
                            if (foundMonitorProcess) this._maxCount = 6; else this._maxCount = 1;



                            // The count is cleared after the threshold is reached, so while the
                            // monitor stays silent MonitorStatus is written false again every
                            // _maxCount ticks.
                            if (++_count >= _maxCount)
                            {
                                _workSpace.MonitorStatus = false;
                                _count = 0;
                            }

                        }

                        // Cleared at every tick, so the next interval counts as detected only if a
                        // new MONITORCHECK arrives.
                        _detected = false;

                        if (_count == 0) this.requestTime = DateTime.Now;
                        break;
                    case MONITORCHECK _:
                        // Status turns true as soon as any MONITORCHECK arrives, without waiting
                        // for the next tick.
                        _workSpace.MonitorStatus = true;
                        _detected = true;
                        System.Console.WriteLine($"{DateTime.Now}");
                        break;
                    default:
                        if (context.Message is not null)
                            CommonData.ConsoleInfo($"ConsoleMonitorChecker: получено сообщение {context.Message.GetType().FullName} {context.Message}");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged here and never reach ConsoleMonitorCheckerStrategy, so the
                // actor and its schedule keep running.
                logger?.LogError($"!Proto! Actor.ConsoleMonitorChecker.ReceiveAsync({context.Message}): {ex.Message}", LogLevel.Error);
            }
        }
    }

    public static class ConsoleMonitorCheckerStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            CommonData.LogError(reason.Message);
            return SupervisorDirective.Restart;
        }
    }
}
