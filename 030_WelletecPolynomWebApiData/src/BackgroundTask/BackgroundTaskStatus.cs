/*
 * States of a background task; InProgress is 0, so a status that was never set reads as in
 * progress.
 */
namespace Welletec.Polynom.Web.Api.Data.BackgroundTask;

public enum BackgroundTaskStatus
{
    InProgress,
    Canceled,
    Ready,
    Fail,
}
