using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;
using Welletec.Polynom.Api.Service.Internal;

namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker;

/// <summary>
/// Reads the external-authorization queue of one storage and acts on each message.
/// </summary>
internal interface IMessageBrokerConsumer : IDisposable
{
    void Configure(ObjectManager objectManager);

    Task ConsumeAsync(CancellationToken cancellationToken);

    void Close();
}

/// <summary>
/// Sends the errors met while processing messages back to the broker.
/// </summary>
internal interface IMessageBrokerProducer : IDisposable
{
    void Configure(ObjectManager objectManager, IBackgroundQueue<ErrorMessageDto> backgroundQueue);

    Task DequeueAsync(CancellationToken cancellationToken);
}

/// <summary>
/// Turns one message body into an action and its result.
/// </summary>
internal interface IMessageBrokerHandler
{
    IResultMessage GetResult(string body);
}

/// <summary>
/// The outcome of one message: error code and error lines.
/// </summary>
public interface IResultMessage
{
    bool Result { get; }

    string ErrorMessages { get; }

    int ErrorCode { get; }

    void AddError(string error);

    void SetErrorCode(int code);
}
