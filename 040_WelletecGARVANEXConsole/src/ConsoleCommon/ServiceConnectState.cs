namespace Welletec.GARVANEX.Console.ConsoleCommon
{
    /// <summary>
    /// Состояние соединения со службой.
    /// </summary>
    public enum ServiceConnectState
    {
        /// <summary>
        /// Установлено
        /// </summary>
        Connected = 0,

        /// <summary>
        /// Отключено
        /// </summary>
        Disconnected,

        /// <summary>
        /// Неизвестно
        /// </summary>
        Unknow
    }
}
