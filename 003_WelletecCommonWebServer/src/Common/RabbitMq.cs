// RabbitMQ client and listener of the synchronization broker (used by MessageBroker and MessageBrokerListener),
// over RabbitMQ.Client (AMQP) and the broker's management HTTP API (queue list, port RabbitMqConfig.ApiPort).
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Welletec.Common.Web.DataModels.Synchronization;
using Welletec.Common.Web.Server.Configuration;

namespace Welletec.Common.Web.Server.Helpers
{
    internal interface IMessageBrokerQueue
    {
        string Name { get; }
        string State { get; }
        int MessagesCount { get; }
    }

    internal interface IMessageBrokerClient
    {
        Task<IReadOnlyList<IMessageBrokerQueue>> GetQueuesAsync(CancellationToken cancellationToken);
    }

    internal sealed class RabbitMqQueue : IMessageBrokerQueue
    {
        [JsonPropertyName("name")] public string Name { get; set; } = string.Empty;
        [JsonPropertyName("state")] public string State { get; set; } = string.Empty;
        [JsonPropertyName("messages")] public int MessagesCount { get; set; }
    }

    internal sealed class RabbitMqClient(RabbitMqConfig config, ILogger logger) : IMessageBrokerClient
    {
        internal static ConnectionFactory CreateFactory(RabbitMqConfig config)
        {
            var factory = new ConnectionFactory
            {
                HostName = config.Host,
                Port = config.Port,
                VirtualHost = string.IsNullOrEmpty(config.VirtualHost) ? "/" : config.VirtualHost,
                UserName = config.User,
                Password = config.Password,
            };
            if (config.Ssl.Enabled)
            {
                factory.Ssl = new SslOption(config.Ssl.ServerName, config.Ssl.CertPath, true) { CertPassphrase = config.Ssl.CertPassphrase };
                if (config.Ssl.IgnoreRemoteCertificateChainErrors)
                    factory.Ssl.AcceptablePolicyErrors = System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors;
            }
            return factory;
        }

        public void CreateQueue(string name)
        {
            using var connection = CreateFactory(config).CreateConnectionAsync().GetAwaiter().GetResult();
            using var channel = connection.CreateChannelAsync().GetAwaiter().GetResult();
            channel.QueueDeclareAsync(name, durable: true, exclusive: false, autoDelete: false).GetAwaiter().GetResult();
        }

        public async Task SendMessageAsync(MessageDto message, List<string> queuesNames, CancellationToken cancellationToken)
        {
            var body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message));
            await using var connection = await CreateFactory(config).CreateConnectionAsync(cancellationToken);
            await using var channel = await connection.CreateChannelAsync(cancellationToken: cancellationToken);
            var properties = new BasicProperties { Persistent = true, ContentType = "application/json" };
            foreach (var queue in queuesNames)
                await channel.BasicPublishAsync(string.Empty, queue, false, properties, body, cancellationToken);
            logger.LogDebug("Сообщение {Type} передано в {Count} очередей", message.Type, queuesNames.Count);
        }

        public async Task<IReadOnlyList<IMessageBrokerQueue>> GetQueuesAsync(CancellationToken cancellationToken)
        {
            using var http = new HttpClient { BaseAddress = new Uri($"{(config.Ssl.Enabled ? "https" : "http")}://{config.Host}:{(config.ApiPort > 0 ? config.ApiPort : 15672)}/") };
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes($"{config.User}:{config.Password}")));
            var vhost = Uri.EscapeDataString(string.IsNullOrEmpty(config.VirtualHost) ? "/" : config.VirtualHost);
            return await http.GetFromJsonAsync<List<RabbitMqQueue>>($"api/queues/{vhost}", cancellationToken) ?? [];
        }

        public async Task<bool> GetIsActiveAsync(CancellationToken cancellationToken)
        {
            try
            {
                await using var connection = await CreateFactory(config).CreateConnectionAsync(cancellationToken);
                return connection.IsOpen;
            }
            catch (Exception exception)
            {
                logger.LogDebug(exception, "Брокер сообщений недоступен");
                return false;
            }
        }

        public async Task ClearQueuesAsync(List<string> queuesNames, CancellationToken cancellationToken)
        {
            await using var connection = await CreateFactory(config).CreateConnectionAsync(cancellationToken);
            await using var channel = await connection.CreateChannelAsync(cancellationToken: cancellationToken);
            foreach (var queue in queuesNames)
                await channel.QueuePurgeAsync(queue, cancellationToken);
        }
    }
}

namespace Welletec.Common.Web.Server.Extensions
{
    using Welletec.Common.Web.Server.Helpers;

    /// <summary>Consumes one queue and raises MessageReceived for every message (acknowledged on receipt).</summary>
    internal sealed class RabbitMqListener(RabbitMqConfig config) : IDisposable
    {
        private IConnection? _Connection;
        private IChannel? _Channel;

        public event EventHandler<BasicDeliverEventArgs>? MessageReceived;

        public void Start(string queueName)
        {
            _Connection = RabbitMqClient.CreateFactory(config).CreateConnectionAsync().GetAwaiter().GetResult();
            _Channel = _Connection.CreateChannelAsync().GetAwaiter().GetResult();
            _Channel.QueueDeclareAsync(queueName, durable: true, exclusive: false, autoDelete: false).GetAwaiter().GetResult();
            var consumer = new AsyncEventingBasicConsumer(_Channel);
            consumer.ReceivedAsync += (sender, e) =>
            {
                MessageReceived?.Invoke(this, e);
                return Task.CompletedTask;
            };
            _Channel.BasicConsumeAsync(queueName, autoAck: true, consumer).GetAwaiter().GetResult();
        }

        public void Stop()
        {
            _Channel?.CloseAsync().GetAwaiter().GetResult();
            _Connection?.CloseAsync().GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            _Channel?.Dispose();
            _Connection?.Dispose();
            _Channel = null;
            _Connection = null;
        }
    }
}
