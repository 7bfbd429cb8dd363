using Welletec.Polynom.Api.Events;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Асинхронная операция
    /// </summary>
    public interface IAsyncOperation : IApiObject
    {
        // The application server's in-process operations: their identifier, their run and the changes
        // the server passes on to its clients.
        ApiObjectIdentifier Id { get => throw new NotSupportedException(); }
        void Execute() => throw new NotSupportedException();
        event Action ResultChanged { add => throw new NotSupportedException(); remove => throw new NotSupportedException(); }
        event Action PercentChanged { add => throw new NotSupportedException(); remove => throw new NotSupportedException(); }
        event Action SwitchChanged { add => throw new NotSupportedException(); remove => throw new NotSupportedException(); }
        event Action UnsubscribeEventsChanged { add => throw new NotSupportedException(); remove => throw new NotSupportedException(); }
        event Action<global::Welletec.Polynom.Common.Subscriptions.IPublisher> SubscribeToChanged { add => throw new NotSupportedException(); remove => throw new NotSupportedException(); }
        /// <summary>
        /// Состояние выполнения операции
        /// </summary>
        AsyncOperationState OperationState { get; }

        /// <summary>
        /// Флаг выполнения операции
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Флаг завершения операции
        /// </summary>
        bool IsDone { get; }

        /// <summary>
        /// Процент выполнения операции
        /// </summary>
        int Percent { get; }

        /// <summary>
        /// Начать выполнение операции
        /// </summary>
        void Start();

        /// <summary>
        /// Прервать выполнение операции
        /// </summary>
        void Abort();

        /// <summary>
        /// Событие завершения операции
        /// </summary>
        event NotifyAsyncOperationEventHandler Finish;

        /// <summary>
        /// Сгенерировать исключение, возникшее внутри операции
        /// </summary>
        void RethrowException();

        /// <summary>
        /// Ожидать завершения операции
        /// </summary>
        void Wait();
    }

    /// <summary>
    /// Асинхронная операция
    /// </summary>
    public interface IAsyncOperation<out T> : IAsyncOperation where T : class, IApiObject
    {
        /// <summary>
        /// Объект, который является результатом операции
        /// </summary>
        T Result { get; }
    }
}
