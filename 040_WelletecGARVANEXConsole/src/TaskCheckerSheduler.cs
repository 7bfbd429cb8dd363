/*
 * Actor that, once started, sends itself a signal first after 5 minutes and then every 10 minutes,
 * and on each signal calls UnlockTasks on the WorkSpace taken from the application's service
 * container.
 */
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.WinRepo;
using Proto;
using Proto.Timers;

namespace Welletec.GARVANEX.Console
{
    public class TaskCheckerSheduleSignal { }
    public class TaskCheckerSheduler : IActor
    {
        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    var scheduler = new Scheduler(context);
                    scheduler.SendRepeatedly(
                        TimeSpan.FromMinutes(5),
                        TimeSpan.FromMinutes(10),
                        context.Self,
                        new TaskCheckerSheduleSignal()
                    );

                    break;
                case TaskCheckerSheduleSignal:
                    {
                        // GetService returns null when WorkSpace is not registered, and the ?.
                        // then skips the call instead of throwing.
                        var cw = Program.App.Services.GetService<WorkSpace>();
                        cw?.UnlockTasks();
                    }
                    break;


            }

            return Task.CompletedTask;
        }
    }
}
