using Microsoft.Extensions.Configuration;

namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Фабрика 
    /// </summary>
    public class ConnectParamsFactory : IParamsFactory
    {
        /// <summary>
        /// Конфигурация
        /// </summary>
        private readonly IConfiguration _configuration;

        /// <summary>
        /// Конструктор фабрики
        /// </summary>
        /// <param name="configuration">Конфигурация</param>
        public ConnectParamsFactory(IConfiguration configuration)
        {
            _configuration = configuration;
        }
        /// <summary>
        /// Создает экземпляр параметров подключения сервиса
        /// </summary>
        /// <returns>Параметры подключения сервиса</returns>
        public ConnectParamsy CreateParams()
        {
            // Each call builds a new ConnectParamsy from the injected configuration; nothing is
            // cached or shared between callers.
            ConnectParamsy connectParaams = new ConnectParamsy(_configuration);
            return connectParaams;
        }
    }
}
