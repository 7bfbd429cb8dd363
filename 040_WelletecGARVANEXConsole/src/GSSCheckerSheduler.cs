/*
 * Actor that, once started, sends itself a signal every 60 minutes, the first one also after 60
 * minutes, and on each signal calls CheckupLicenseManagerEnabled on the WorkSpace taken from the
 * application's service container.
 */
using Welletec.GARVANEX.Console.Data;
using Welletec.GARVANEX.WinRepo;
using Proto;
using Proto.Timers;

namespace Welletec.GARVANEX.Console
{
    public class GSSCheckerSheduleSignal { }
    public class GSSCheckerSheduler : IActor
    {
        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    var scheduler = new Scheduler(context);
                    scheduler.SendRepeatedly(
                        TimeSpan.FromMinutes(60),
                        TimeSpan.FromMinutes(60),
                        context.Self,
                        new GSSCheckerSheduleSignal()
                    );

                    break;
                case GSSCheckerSheduleSignal:
                    {
                        // GetService returns null when WorkSpace is not registered, and the ?.
                        // then skips the check instead of throwing.
                        var cw = Program.App.Services.GetService<WorkSpace>();
                        cw?.CheckupLicenseManagerEnabled();
                    }
                    break;


            }

            return Task.CompletedTask;
        }
    }
}
