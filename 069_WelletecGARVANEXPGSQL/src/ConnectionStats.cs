namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Статистика по подключениям.
    /// </summary>
    public class ConnectionStats
    {
        public string DBName { get; set; } = string.Empty;
        /// <summary>
        /// The counters are public fields rather than properties so they can be passed by ref, for
        /// example to Interlocked.
        /// </summary>
        public int TotalActiveConnections = 0;
        public int OtherMyDBConnections = 0;
        public int TotalMyDBConnections = 0;
        public int OtherDBConnections = 0;
        public int MyActiveConnections = 0;
        public int MonitorActiveConnections = 0;
        public int ConsoleActiveConnections = 0;
        public int MyMonitorActiveConnections = 0;
        public int MyConsoleActiveConnections = 0;

        private readonly string _client;

        /// <summary>
        /// Количество соединений установлено получено успешно. Если не получены - невозможно точно оценить ситуацию.
        /// </summary>
        public int MaxConnectionsNumber = 100;
        /// <summary>
        /// MaxConnectionsNumber keeps its default of 100 until this is true. Any estimate based on
        /// it before then is a guess.
        /// </summary>
        public bool MaxConnectionsNumberReceived { get; set; }

        /// <summary>
        /// Отчет SHOW pool_size
        /// </summary>
        public string MaxPoolSizeReport { get; set; } = string.Empty;

        /// <summary>
        /// Доступное количество пулов, которые можно класть в пул подключений.
        /// </summary>
        public int AvailableSlots { get; set; }

        /// <summary>
        /// Сколько пулов подключений занято.
        /// </summary>
        public int BusySlots { get; set; }

        /// <summary>
        /// Общее доступное количество пулов.
        /// </summary>
        public int MaxSlots { get; set; }

        /// <summary>
        /// Признак "не подключены к бд".
        /// </summary>
        public bool IsDbConnectionLost { get; set; }

        /// <summary>
        /// The client name is used only to label this service's count in ToString.
        /// </summary>
        public ConnectionStats(string client) { _client = client; }

        public override string ToString()
        {
            return $"Доступно слотов {AvailableSlots}/{MaxSlots}, Подключений({_client}) {MyActiveConnections} Всего {TotalActiveConnections} БД {(IsDbConnectionLost ? "недоступна" : "доступна")}";
        }
    }
}
