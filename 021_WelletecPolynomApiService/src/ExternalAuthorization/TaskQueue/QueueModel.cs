/*
 * Holds one response value produced by a queued work item.
 */
namespace Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;

internal sealed class QueueModel<T>
{
    public T Response { get; set; }
}
