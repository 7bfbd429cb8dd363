/*
 * Explicit values run from 0 to 2; full is 0 and therefore the default.
 */
namespace Welletec.GARVANEX.Console.Data
{
    public enum TASK_COPY
    {
        full = 0,
        unexecuted = 1,
        hostlist = 2
    }
}
