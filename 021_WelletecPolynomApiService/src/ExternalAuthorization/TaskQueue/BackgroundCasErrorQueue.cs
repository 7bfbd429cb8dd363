/*
 * Provides a bounded channel of work items, each a delegate that takes a cancellation token and
 * produces a QueueModel of ErrorMessageDto. Callers enqueue the items and a reader dequeues them
 * in the order they were written.
 */
using System.Threading.Channels;
using Welletec.Common.Web.DataModels.Synchronization;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;

internal class BackgroundCasErrorQueue : IBackgroundQueue<ErrorMessageDto>
{
    private readonly Channel<Func<CancellationToken, Task<QueueModel<ErrorMessageDto>>>> _queue;

    /// <summary>
    /// FullMode Wait makes writers wait for space once capacity items are pending, so no item is
    /// dropped.
    /// </summary>
    public BackgroundCasErrorQueue(int capacity)
    {
        BoundedChannelOptions options = new(capacity)
        {
            FullMode = BoundedChannelFullMode.Wait
        };
        _queue = Channel.CreateBounded<Func<CancellationToken, Task<QueueModel<ErrorMessageDto>>>>(options);
    }

    /// <summary>
    /// Returns false instead of throwing once the channel has been closed. It takes no cancellation
    /// token.
    /// </summary>
    public async ValueTask<bool> WaitToReadAsync()
    {
        try
        {
            return await _queue.Reader.WaitToReadAsync();
        }
        catch (ChannelClosedException)
        {
            return false;
        }
    }

    public async Task QueueBackgroundWorkItemAsync(
        Func<CancellationToken, Task<QueueModel<ErrorMessageDto>>> workItem)
    {
        ArgumentNullException.ThrowIfNull(workItem);

        try
        {
            await _queue.Writer.WriteAsync(workItem);
        }
        catch (ChannelClosedException)
        {
            throw new InvalidOperationException("Queue is closed");
        }
    }

    /// <summary>
    /// Cancelling the token ends the wait with an OperationCanceledException, which passes through
    /// unchanged, while a closed channel becomes an InvalidOperationException.
    /// </summary>
    public async ValueTask<Func<CancellationToken, Task<QueueModel<ErrorMessageDto>>>> DequeueAsync(
        CancellationToken cancellationToken)
    {
        try
        {
            return await _queue.Reader.ReadAsync(cancellationToken);
        }
        catch (ChannelClosedException)
        {
            throw new InvalidOperationException("Queue is closed");
        }
    }
}
