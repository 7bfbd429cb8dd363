namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Этот класс описывает клиента.
    /// </summary>
    [System.Serializable]
    public class ClientConnectionInfo
    {
        /// <summary>
        /// Имя пользователя клиента.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Имя процесса клиента.
        /// </summary>
        public string ProcessName { get; set; }

        /// <summary>
        /// Идентификатор процесса клиента.
        /// </summary>
        public int ProcessId { get; set; }

        /// <summary>
        /// Имя компьютера клиента.
        /// </summary>
        public string MachineName { get; set; }
    }
}
