namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.RabbitMq;

using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using RabbitMQ.Client;
using Resources = Welletec.Polynom.Api.Service.Resources;

/// <summary>
/// Класс для публикации сообщений в RabbitMQ.
/// </summary>
internal sealed class RabbitMqProducer : IMessageBrokerProducer, IDisposable
{
	// Блокировка для потокобезопасной инициализации
	private readonly object _lockObject = new object();

	// Опции настройки сериализации JSON
	private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
	                                                            {
		                                                            PropertyNamingPolicy = JsonNamingPolicy.CamelCase
	                                                            };

	/// <summary>
	/// Fixed name shared with whoever reads synchronization errors; it has to match on both sides.
	/// </summary>
	private const string SynchronizationErrorsQueueName = "2AA1FFD15BC948B39B1A017A4CF227B3-CAS-SynchronizationErrors";
	private IBackgroundQueue<Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto> _backgroundQueue;

	// Сертификат для SSL-соединения с RabbitMQ (если используется)
	private X509Certificate? _certificate;

	// Подключение к брокеру RabbitMQ
	private IConnection? _connection;

	// Состояние освобождения ресурсов
	private volatile bool _disposed;

	// Канал связи с брокером RabbitMQ
	private IModel? _model;

	// Конфигурация подключения к RabbitMQ
	private IRabbitMqConfiguration _rabbitMqConfiguration = null!;

	/// <inheritdoc />
	public Task PublishMessageAsync<T>(T message, CancellationToken cancellationToken)
	{
		// After Dispose, messages are dropped silently rather than raising an error.
		if (_disposed)
		{
			return Task.CompletedTask;
		}

		if (message is null)
		{
			throw new ArgumentNullException(nameof(message));
		}

		try
		{
			cancellationToken.ThrowIfCancellationRequested();

			var json = JsonSerializer.Serialize(message, JsonOptions);
			var body = Encoding.UTF8.GetBytes(json);

			// The default exchange with the queue name as routing key delivers straight to the
			// queue declared in Configure.
			_model!.BasicPublish(string.Empty, SynchronizationErrorsQueueName, default, body);

			return Task.CompletedTask;
		}
		catch (Exception ex)
		{
			Logger.Current.Error("Failed to publish message: " + ex.Message);
			throw;
		}
	}

	/// <summary>
	/// Освобождает ресурсы, занятые объектом.
	/// </summary>
	public void Dispose()
	{
		if (_disposed)
		{
			return;
		}

		lock (_lockObject)
		{
			if (_disposed)
			{
				return;
			}

			_disposed = true;
			_certificate?.Dispose();
			// The connection is disposed before the channel here, unlike Close, which closes the
			// channel first.
			_connection?.Dispose();
			_model?.Dispose();
			GC.SuppressFinalize(this);
		}
	}

	/// <inheritdoc />
	public async Task DequeueAsync(CancellationToken cancellationToken)
	{
		// The loop ends only when the queue reports that no more items will come; cancellation
		// ends it through the exception from DequeueAsync or Delay.
		while (await _backgroundQueue.WaitToReadAsync())
		{
			var workItem = await _backgroundQueue.DequeueAsync(cancellationToken);
			var queueModel = await workItem(cancellationToken);

			// A publish failure is rethrown and ends the loop, so items still waiting in the queue
			// stay unpublished.
			await PublishMessageAsync(queueModel.Response, cancellationToken);

			// At most about one error message per second is published.
			await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken);
		}
	}

	/// <summary>
	/// Настраивает производителя сообщений, инициализируя соединения и каналы с хостом RabbitMQ.
	/// </summary>
	/// <param name="objectManager">Менеджер конфигурации сервиса.</param>
	/// <param name="backgroundQueue">Очередь сообщений для фоновой обработки.</param>
	/// <exception cref="Exception">Выбрасывается, если не удалось установить соединение с RabbitMQ или инициализировать компоненты.</exception>
	public void Configure(ObjectManager objectManager, IBackgroundQueue<Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto> backgroundQueue)
	{
		_rabbitMqConfiguration = objectManager.ExternalAuthorizationModelRegistry.RabbitMqConfiguration;
		// The queue is stored before connecting, so it is set even if the connection attempt
		// throws.
		_backgroundQueue = backgroundQueue;

		try
		{
			var factory = new ConnectionFactory
			              {
				              HostName = _rabbitMqConfiguration.Host,
				              VirtualHost = _rabbitMqConfiguration.VirtualHost,
				              Port = _rabbitMqConfiguration.Port,
				              UserName = _rabbitMqConfiguration.Login,
				              Password = _rabbitMqConfiguration.Password
			              };

			if (factory.Ssl is not null && _rabbitMqConfiguration.UseSsl)
			{
				_certificate = ConfigureSslConnection(factory.Ssl);
			}

			_connection = RabbitMqConnectionHelper.CreateConnectionWithRetry(factory, 5, 1000);
			_model = _connection.CreateModel();

			_connection.ConnectionShutdown += ConnectionOnConnectionShutdown;

			// A durable, non-exclusive queue that is not auto-deleted, declared so that publishing
			// has a target before any consumer exists.
			_model.QueueDeclare(SynchronizationErrorsQueueName, true, false, false, null);
		}
		catch (Exception ex)
		{
			Logger.Current.Error("Failed to configure RabbitMq producer: " + ex.Message);
			Close();
			throw;
		}
	}

	/// <summary>
	/// Закрывает соединения с брокером RabbitMQ и освобождает занятые ресурсы.
	/// </summary>
	private void Close()
	{
		lock (_lockObject)
		{
			if (_model is not null)
			{
				if (_model.IsOpen)
				{
					_model.Close();
				}

				_model.Dispose();
				_model = null;
			}

			if (_connection is not null)
			{
				if (_connection.IsOpen)
				{
					_connection.Close();
				}

				_connection.Dispose();
				_connection = null;
			}

			// Unlike Dispose, Close also releases the certificate, so a Configure that fails
			// leaves nothing allocated.
			_certificate?.Dispose();
			_certificate = null;
		}
	}

	/// <summary>
	/// Обработчик события закрытия соединения с RabbitMQ.
	/// Логирует причину закрытия.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="e">Аргументы закрытия соединения.</param>
	private static void ConnectionOnConnectionShutdown(object? sender, ShutdownEventArgs e)
	{
		Logger.Current.Error(string.Format(Resources.ErrorStrings.RabbitConnectionClosed, e.ReplyText));
	}

	/// <summary>
	/// Настраивает SSL-соединение для RabbitMQ, если указан путь к сертификату.
	/// </summary>
	/// <param name="option">Параметры SSL для RabbitMQ.</param>
	private X509Certificate ConfigureSslConnection(SslOption option)
	{
		if (string.IsNullOrEmpty(_rabbitMqConfiguration.SslConfiguration.CertificatePath))
		{
			throw new InvalidOperationException(string.Format(Resources.ErrorStrings.RabbitSslPathNotFound, nameof(RabbitMqProducer)));
		}

		var cert = new X509Certificate2(File.ReadAllBytes(_rabbitMqConfiguration.SslConfiguration.CertificatePath), _rabbitMqConfiguration.SslConfiguration.CertificatePassphrase);

		option.Enabled = true;
		option.Certs = new X509CertificateCollection { cert };
		option.ServerName = _rabbitMqConfiguration.SslConfiguration.ServerName;

		if (_rabbitMqConfiguration.SslConfiguration.IgnoreRemoteCertificateChainErrors)
		{
			option.AcceptablePolicyErrors = System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors;
		}

		return cert;
	}
}
