namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Класс для сохранения адреса хоста
    /// </summary>
    public class AppHostAddress
    {
        /// <summary>
        /// Полный адрес схема + хост + порт
        /// </summary>
        public string Address { get; set; } = string.Empty;
        /// <summary>
        /// Сервер хоста
        /// </summary>
        public string Host { get; set; } = string.Empty;
        /// <summary>
        /// Порт хоста
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Используется ли ssl
        /// </summary>
        public bool Https { get; set; }

        /// <summary>
        /// No scheme is added and Https is not consulted. queryString must bring its own '?': host
        /// "h", port 80, "/a" and "?x=1" give "h:80/a?x=1".
        /// </summary>
        public string GetRedirectedAddress(string originalPath, string queryString) 
            => $"{Host}:{Port}{originalPath}{queryString}";
    }
}
