namespace Welletec.Polynom.Api.Service.ExternalAuthorization.MessageBroker.RabbitMq;

using System.Security.Cryptography.X509Certificates;
using System.Text;
using Welletec.Polynom.Api.Service.ExternalAuthorization.TaskQueue;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Tools.Log;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using Resources = Welletec.Polynom.Api.Service.Resources;

/// <summary>
/// Представляет потребителя сообщений для RabbitMQ, реализующий асинхронное подключение, обработку сообщений, приостановку и возобновление потребления.
/// </summary>
internal sealed class RabbitMqConsumer : IMessageBrokerConsumer, IDisposable
{
	// Блокировка для потокобезопасной инициализации
	private readonly object _lockObject = new();

	/// <summary>
	/// Failed messages are handed to this queue instead of being republished from the delivery
	/// callback, so the broker channel is never written to from inside ConsumerOnReceived except
	/// for ack and nack.
	/// </summary>
	private readonly IBackgroundQueue<Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto> _backgroundQueue;

	// Сертификат для SSL-соединения с RabbitMQ (если используется)
	private X509Certificate? _certificate;

	// Подключение к брокеру RabbitMQ
	private IConnection? _connection;

	// Потребитель сообщений, событие которого используется для их получения
	private EventingBasicConsumer? _consumer;

	// Состояние освобождения ресурсов
	private volatile bool _disposed;

	// Обработчик сообщений, получаемых из очереди
	private IMessageBrokerHandler? _handler;

	// Обработчик событий изменения объектов в ObjectSpace
	private MemberEventHandler? _memberEventHandler;

	// Канал связи с брокером RabbitMQ
	private IModel? _model;

	// Менеджер объектов, предоставляющий доступ к конфигурации
	private ObjectManager? _objectManager;

	// Конфигурация подключения к RabbitMQ
	private IRabbitMqConfiguration _rabbitMqConfiguration = null!;

	/// <inheritdoc />
	public RabbitMqConsumer(IBackgroundQueue<Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto> backgroundQueue)
	{
		_backgroundQueue = backgroundQueue;
	}

	/// <inheritdoc />
	public async Task ConsumeAsync(CancellationToken cancellationToken)
	{
		// Проверяем, не запрошена ли отмена
		cancellationToken.ThrowIfCancellationRequested();

		// Создаем обработчик сообщений, используя реестр моделей
		_handler = new MessageBrokerHandler(
			_objectManager!.TicketsModelRegistry.PropertiesModelRegistry.SecurityModelRegistry,
			_objectManager.ExternalAuthorizationModelRegistry,
			_objectManager.ExternalAuthorizationObjectSpace!);

		// Объявляем очередь в RabbitMQ
		_model!.QueueDeclare(_rabbitMqConfiguration.QueueName, true, false, false);

		var externalAuthorization = _objectManager.ExternalAuthorizationModelRegistry.ExternalAuthorization;

		// Lowest priority lets other subscribers to the Usage property see the change before
		// consumption is switched on or off here.
		_memberEventHandler = new MemberEventHandler(_objectManager.ExternalAuthorizationObjectSpace!.SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.Lowest), EventProcessing);
		_memberEventHandler.SetPublishers(new List<IPublisher>
			                                       {
				                                       new MemberProxy((IPublisher)externalAuthorization,nameof(externalAuthorization.Usage), SubscriptionMode.All)
			                                       }, SubscriptionMode.All);

		// ModelBasicAction reuses this consumer while the channel is open, so it must exist before
		// the first call below.
		_consumer = new EventingBasicConsumer(_model);
		// Установка обработчика событий для получения сообщений из очереди
		ModelBasicAction(externalAuthorization.Usage);
		// All work above is synchronous; the method only keeps the asynchronous signature of the
		// interface.
		await Task.CompletedTask;
	}

	/// <summary>
	/// Освобождает ресурсы, занятые объектом.
	/// </summary>
	public void Dispose()
	{
		// The first check skips the lock on repeated calls; the second one inside the lock stops
		// two threads that both passed the first check from closing twice.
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
			// Close runs before the object manager is disposed because it unsubscribes from the
			// session of that manager's object space.
			Close();
			_objectManager?.Dispose();
			_certificate?.Dispose();
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// Обработчик событий изменения объектов.
	/// </summary>
	/// <param name="publisher">Объект, породивший событие.</param>
	/// <param name="subscriber">Подписчик на события.</param>
	/// <param name="info">Информация о подписке.</param>
	/// <param name="event">Событие, произошедшее в объекте.</param>
	private void EventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
	{
		// Only a change of Usage toggles consumption; every other event from the publisher is
		// ignored.
		if (@event is PropertyChangedEvent { PropertyName: nameof(IExternalAuthorization.Usage) })
		{
			if (publisher is Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations.ExternalAuthorization authorization)
			{
				ModelBasicAction(authorization.Usage);
			}
		}
	}

	/// <summary>
	/// Управляет подпиской и отпиской от очереди в зависимости от состояния использования авторизации.
	/// </summary>
	/// <param name="usage">Флаг использования авторизации.</param>
	private void ModelBasicAction(bool usage)
	{
		lock (_lockObject)
		{
			// Once disposed or closed, a late Usage event must not reopen a channel on a connection
			// that Close has already released.
			if (_disposed || _connection is null || _consumer is null)
			{
				return;
			}

			if (!usage)
			{
				// Removing the handler first means deliveries still arriving before the channel
				// closes are neither processed nor acknowledged; unacknowledged ones return to the
				// queue when the channel closes.
				_consumer!.Received -= ConsumerOnReceived;

				// The closed channel stays in the field, so the next call with usage true sees
				// IsClosed and builds a new channel and consumer.
				if (_model?.IsOpen ?? false)
				{
					_model.Close();
					_model.Dispose();
				}
			}
			else
			{
				// A null channel also occurs after Close, and then _connection is null as well, so
				// this path needs Configure to have run again.
				if ((_model?.IsClosed ?? false) || _model is null)
				{
					_model?.Dispose();
					_model = _connection!.CreateModel();
					// An EventingBasicConsumer is bound to its channel, so a new channel always
					// needs a new consumer.
					_consumer = new EventingBasicConsumer(_model);
				}

				// Calling this twice with usage true without a false in between subscribes the
				// handler twice and starts a second BasicConsume on the same queue.
				_consumer!.Received += ConsumerOnReceived;

				// autoAck is false: each message is acknowledged or rejected by hand in
				// ConsumerOnReceived.
				_model.BasicConsume(_rabbitMqConfiguration.QueueName, false, _consumer);
			}
		}
	}

	/// <inheritdoc />
	public void Configure(ObjectManager objectManager)
	{
		// Checked outside the lock, so a Dispose running at the same time may still finish after
		// this point.
		if (_disposed)
		{
			throw new ObjectDisposedException(nameof(RabbitMqConsumer));
		}

		lock (_lockObject)
		{
			_objectManager = objectManager ?? throw new ArgumentNullException(nameof(objectManager));
			_rabbitMqConfiguration = objectManager.ExternalAuthorizationModelRegistry.RabbitMqConfiguration;

			try
			{
				var connectionFactory = CreateConnectionFactory();

				// Five connection attempts one second apart; if all fail, the exception reaches
				// the catch below.
				_connection = RabbitMqConnectionHelper.CreateConnectionWithRetry(connectionFactory, 5, 1000);
				_model = _connection.CreateModel();
				_connection.ConnectionShutdown += ConnectionOnConnectionShutdown;

				if (_objectManager.ExternalAuthorizationObjectSpace is not null)
				{
					// Closing the connection when the session is deleted or its connection changes
					// keeps the consumer from applying messages to an object space that is going
					// away.
					_objectManager.ExternalAuthorizationObjectSpace.SessionInfo.StateChange += SessionInfoOnStateChange;
				}
			}
			catch (Exception e)
			{
				Logger.Current.Error(string.Format(Resources.ErrorStrings.RabbitConfigurationError, e));
				// Close releases whatever was created before the failure and unsubscribes from the
				// session before the exception is rethrown.
				Close();
				throw;
			}
		}
	}

	/// <summary>
	/// Создает фабрику соединений RabbitMQ на основе конфигурации.
	/// </summary>
	/// <returns>Фабрика соединений RabbitMQ.</returns>
	/// <exception cref="InvalidOperationException">Выбрасывается, если путь к сертификату не указан в конфигурации.</exception>
	private ConnectionFactory CreateConnectionFactory()
	{
		var connectionFactory = new ConnectionFactory()
		{
			HostName = _rabbitMqConfiguration.Host,
			VirtualHost = _rabbitMqConfiguration.VirtualHost,
			Port = _rabbitMqConfiguration.Port,
			UserName = _rabbitMqConfiguration.Login,
			Password = _rabbitMqConfiguration.Password
		};

		// SSL is set up only when the configuration asks for it; otherwise the factory's default
		// SSL options are left as they are.
		if (connectionFactory.Ssl is not null && _rabbitMqConfiguration.UseSsl)
		{
			_certificate = ConfigureSslConnection(connectionFactory.Ssl);
		}

		return connectionFactory;
	}

	/// <summary>
	/// Обработчик события изменения состояния сессии.
	/// Закрывает соединение, если сессия находится в состоянии удаления или изменения соединения.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="args">Аргументы события.</param>
	private void SessionInfoOnStateChange(object? sender, SessionStateChangeEventArgs args)
	{
		switch (args.NewState)
		{
			// Any other session state leaves the broker connection open.
			case SessionState.Deleting or SessionState.ConnectionChanging:
				Logger.Current.Error($"ObjectSpace: {args.NewState}");
				Close();
				break;
		}
	}

	/// <summary>
	/// Обработчик события закрытия соединения.
	/// Логирует причину закрытия.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="e">Аргументы закрытия соединения.</param>
	private void ConnectionOnConnectionShutdown(object? sender, ShutdownEventArgs e)
	{
		Logger.Current.Error("RabbitMQ connection closed: " + e.ReplyText);
	}

	/// <summary>
	/// Закрывает соединения и каналы с RabbitMQ.
	/// </summary>
	public void Close()
	{
		lock (_lockObject)
		{
			// Unsubscribing comes first so a session state change during shutdown cannot call
			// Close again.
			if (_objectManager?.ExternalAuthorizationObjectSpace is not null)
			{
				_objectManager.ExternalAuthorizationObjectSpace.SessionInfo.StateChange -= SessionInfoOnStateChange;
			}

			if (_consumer is not null)
			{
				_consumer.Received -= ConsumerOnReceived;
				_consumer = null;
			}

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
				_connection.ConnectionShutdown -= ConnectionOnConnectionShutdown;
				if (_connection.IsOpen)
				{
					_connection.Close();
				}

				_connection.Dispose();
				_connection = null;
			}

			// After this ConsumeAsync has to run again, because ConsumerOnReceived dereferences
			// _handler without a check.
			_handler = null;
			_memberEventHandler?.SetPublishers(new List<IPublisher>(), SubscriptionMode.All);
			_memberEventHandler = null;
		}
	}

	/// <summary>
	/// Настраивает SSL-соединение для RabbitMQ, если указан путь к сертификату.
	/// </summary>
	/// <param name="option">Параметры SSL для RabbitMQ.</param>
	private X509Certificate ConfigureSslConnection(SslOption option)
	{
		// Without a certificate path the connection cannot be configured; the exception stops
		// Configure.
		if (string.IsNullOrEmpty(_rabbitMqConfiguration.SslConfiguration.CertificatePath))
		{
			throw new InvalidOperationException(string.Format(Resources.ErrorStrings.RabbitSslPathNotFound, nameof(RabbitMqConsumer)));
		}

		var cert = new X509Certificate2(File.ReadAllBytes(_rabbitMqConfiguration.SslConfiguration.CertificatePath), _rabbitMqConfiguration.SslConfiguration.CertificatePassphrase);

		option.Enabled = true;
		option.Certs = new X509CertificateCollection { cert };
		option.ServerName = _rabbitMqConfiguration.SslConfiguration.ServerName;

		if (_rabbitMqConfiguration.SslConfiguration.IgnoreRemoteCertificateChainErrors)
		{
			// When the flag is set, chain errors of the server certificate are accepted; name
			// mismatch and a missing certificate are still rejected.
			option.AcceptablePolicyErrors = System.Net.Security.SslPolicyErrors.RemoteCertificateChainErrors;
		}

		return cert;
	}

	/// <summary>
	/// Обработчик события получения сообщения из очереди.
	/// Выполняет обработку сообщения и подтверждает или отклоняет его.
	/// </summary>
	/// <param name="sender">Источник события.</param>
	/// <param name="e">Аргументы события с данными сообщения.</param>
	private void ConsumerOnReceived(object? sender, BasicDeliverEventArgs e)
	{
		try
		{
			// The body is decoded as UTF-8 JSON text for the handler.
			string data = Encoding.UTF8.GetString(e.Body.ToArray());
			var handleResult = _handler!.GetResult(data);

			if (!handleResult.Result)
			{
				Logger.Current.Warn(string.Format(Resources.ErrorStrings.RabbitMessageNotProcessed, e.DeliveryTag));
				Logger.Current.Warn(Resources.ErrorStrings.RabbitErrorList);
				Logger.Current.Warn(handleResult.ErrorMessages);

				// A message that fails business validation is still acknowledged below, so it is
				// not redelivered; its text and errors go to the synchronization error queue
				// instead.
				_backgroundQueue.QueueBackgroundWorkItemAsync(_ => Task.FromResult(new QueueModel<Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto>
				                                                     {
					                                                     Response = new Welletec.Common.Web.DataModels.Synchronization.ErrorMessageDto
					                                                                {
						                                                                Timestamp = DateTime.Now,
						                                                                Code = handleResult.ErrorCode,
						                                                                Queue = _rabbitMqConfiguration.QueueName,
						                                                                Data = data,
						                                                                Description = handleResult.ErrorMessages
					                                                                }
				                                                     }));
			}

			// If the channel was closed and nulled meanwhile, no ack is sent and the broker
			// redelivers the message.
			_model?.BasicAck(e.DeliveryTag, false);
		}
		catch (Exception ex)
		{
			Logger.Current.Error(string.Format(Resources.ErrorStrings.RabbitProcessingError, ex));

			try
			{
				// requeue is true: a message that throws goes back to the queue and can be
				// redelivered over and over while it keeps failing.
				_model?.BasicNack(e.DeliveryTag, false, true);
			}
			catch (Exception exN)
			{
				Logger.Current.Error(string.Format(Resources.ErrorStrings.RabbitSendNeckError, exN));
			}
		}
	}
}
