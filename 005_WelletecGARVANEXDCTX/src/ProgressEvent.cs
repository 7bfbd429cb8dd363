/*
 * Broadcasts task progress to subscribers of one static event, always with a null sender.
 */
namespace Welletec.GARVANEX.DCTX;

public static class ProgressEvent
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    public static event ProgressEventHandler TaskEvent;

    public static void Invoke(ProgressEventArgs args)
    {
        TaskEvent?.Invoke(null, args);
    }
}
