using System.Threading.Channels;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.MonitorService.Services.ChannelService
{
    /// <summary>
    /// Обертка для класса RegInstallData
    /// </summary>
    internal class RegInstallDataWrapper : IDisposable
    {
        /// <summary>
        /// Класс с данными
        /// </summary>
        public RegInstallData RegInstallData { get; set; }
        /// <summary>
        /// Токен отмены
        /// </summary>
        public CancellationToken Cancellation { get; set; }
        /// <summary>
        /// Задача ожидания получения данных 
        /// </summary>
        public Task<RegInstallData> WaitingTask { get; set; }
        /// <summary>
        /// Id запроса на получения инфорамции о ПО
        /// </summary>
        public ulong Id { get; set; }

        private bool _isDisposed = false;
        /// <summary>
        /// Обработка работы диспознера
        /// </summary>
        public void Dispose()
        {
            // Repeated calls do nothing; only the data reference is cleared, the task and token
            // are left as they are.
            if (_isDisposed) return;
            RegInstallData = null;
            _isDisposed = true;
        }
    }
    /// <summary>
    /// Обертка для класса хранения запросов на обработку данных об установленном ПО
    /// </summary>
    internal class RegInstallDataPending : IDisposable
    {
        /// <summary>
        /// Токен отмены для задачи ожидания
        /// </summary>
        public CancellationTokenSource CTS { get; set; }
        /// <summary>
        /// Задача ожидания (используется при ожидании запроса на обработку данных)
        /// </summary>
        public TaskCompletionSource<RegInstallData> TaskCompletion { get; set; }
        /// <summary>
        /// Флаг проверки запроса на получения данных об установленном ПО
        /// </summary>
        public bool IsRequest { get; set; }
        /// <summary>
        /// ID запроса 
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// Id сообщения запроса для сервера консоли
        /// </summary>
        public int MessageId { get; set; }

        private bool _isDisposed = false;
        /// <summary>
        /// Обработка работы диспознера
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed) return;
            // The token source is disposed before the waiter is released, so code resumed by the
            // result must not use CTS.
            CTS.Dispose();
            CTS = null;
            // TrySetResult with null ends the wait without an exception and does nothing if a
            // result was already set.
            TaskCompletion.TrySetResult(null);
            _isDisposed = true;
        }
    }
}
