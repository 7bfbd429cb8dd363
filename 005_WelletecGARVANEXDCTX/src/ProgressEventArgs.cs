/*
 * Carries the numeric id of the task whose progress is reported.
 */
namespace Welletec.GARVANEX.DCTX;

public class ProgressEventArgs
{
    public int TaskId;

    public ProgressEventArgs(int taskId)
    {
        TaskId = taskId;
    }
}
