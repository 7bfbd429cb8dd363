namespace Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;

/// <summary>
/// A bounded queue of work items that produce queue models.
/// </summary>
internal interface IBackgroundQueue<T>
{
    ValueTask<bool> WaitToReadAsync();

    Task QueueBackgroundWorkItemAsync(Func<CancellationToken, Task<QueueModel<T>>> workItem);

    ValueTask<Func<CancellationToken, Task<QueueModel<T>>>> DequeueAsync(CancellationToken cancellationToken);
}
