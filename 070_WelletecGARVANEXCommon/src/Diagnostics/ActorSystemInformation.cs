namespace Welletec.GARVANEX.Common.Diagnostics
{
    /// <summary>
    /// Представляет информацию о системе акторов.
    /// </summary>
    public class ActorSystemInformation
    {
        /// <summary>
        /// Получает или задает количество каналов Grpc.
        /// </summary>
        public int GrpcChannelCount { get; set; }

        /// <summary>
        /// Получает или задает количество акторов в системе.
        /// </summary>
        public int ActorCount { get; set; }

        /// <summary>
        /// Получает или задает имя системы.
        /// </summary>
        public string Name { get; set; } = string.Empty;
    }
}
