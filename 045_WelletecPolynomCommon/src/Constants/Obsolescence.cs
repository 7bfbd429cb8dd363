namespace Welletec.Polynom.Common.Constants
{
    /// <summary>
    /// Сообщения об устаревании
    /// </summary>
    public static class Obsolescence
    {
        /// <summary>
        /// Устарел в версии 23
        /// </summary>
        public const string Version23 = "Became obsolete in version 23";
        /// <summary>
        /// Устарел в версии 24
        /// </summary>
        public const string Version24 = "Became obsolete in version 24";
    }
}
