/*
 * Supervision decision that ignores the failing actor and the exception and always orders a
 * restart.
 */
using Proto;

namespace Welletec.GARVANEX.Console
{
    public static class ConsoleSupervisorStrategy
    {
        public static SupervisorDirective Decide(PID pid, Exception reason)
        {
            {
                return SupervisorDirective.Restart;
            }
        }
    }
}
