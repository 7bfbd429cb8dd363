using System.IO;
using System.Reflection;
using Welletec.Polynom.Api.DataContract;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Events;
using Welletec.Polynom.Api.Interfaces;
using Xunit;

namespace Welletec.Polynom.Api.Tests;

/// <summary>
/// An asynchronous operation's states come with the session's service events, polled both by
/// Wait and by the background poll that Start begins.
/// </summary>
public class AsyncOperationWaitTests
{
    public interface IChannelSessionApi : ISessionApi, IChannelEvents;

    /// <summary>
    /// The server's service events: the first poll takes the Started state and is answered only
    /// once the test lets it go; the next poll takes the done state; later polls find nothing.
    /// </summary>
    public class ServiceEvents : DispatchProxy
    {
        public ApiObjectIdentifier Operation;
        public readonly ManualResetEventSlim FirstPollTaken = new(), Release = new();
        private int _polls;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name != nameof(ISessionApi.GetServiceEvents))
                return null;
            var events = new List<ApiEvent>();
            switch (Interlocked.Increment(ref _polls))
            {
                case 1:
                    FirstPollTaken.Set();
                    Release.Wait(TimeSpan.FromSeconds(2));
                    events.Add(new AsyncOperationApiEvent(Operation, (int)AsyncOperationState.Started, 0));
                    break;
                case 2:
                    events.Add(new AsyncOperationApiEvent(Operation, (int)AsyncOperationState.SuccessfullyFinished, 100));
                    break;
            }
            var stream = new MemoryStream();
            ApiDataSerializer.Write(new ApiResponse(ApiResponse.StateOk, events), stream);
            stream.Position = 0;
            return stream;
        }
    }

    [Fact]
    public void Wait_ends_when_the_background_poll_takes_the_done_state_while_waits_own_poll_is_answered()
    {
        var api = DispatchProxy.Create<IChannelSessionApi, ServiceEvents>();
        var server = (ServiceEvents)(object)api;
        var clientType = typeof(ISessionApi).Assembly.GetType("Welletec.Polynom.Api.Clients.ProxyClient")!;
        using var client = (IDisposable)Activator.CreateInstance(clientType, api)!;
        server.Operation = new ApiObjectIdentifier(ObjectType.LoadFullTextIndexAsyncOperation, 1);
        var made = clientType.GetMethod("MakeNewObject", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [server.Operation])!;
        var operation = (IAsyncOperation)clientType.GetMethod("RegisterClientSideEntity")!.MakeGenericMethod(made.GetType()).Invoke(client, [made])!;

        var wait = Task.Run(operation.Wait);
        Assert.True(server.FirstPollTaken.Wait(TimeSpan.FromSeconds(10)));
        clientType.GetMethod("BackgroundProcessEvents")!.Invoke(client, null);
        server.Release.Set();

        Assert.True(wait.Wait(TimeSpan.FromSeconds(10)));
        Assert.True(operation.IsDone);
    }
}
