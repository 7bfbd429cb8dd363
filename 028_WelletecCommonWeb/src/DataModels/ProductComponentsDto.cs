using System.Collections.Generic;

namespace Welletec.Common.Web.DataModels
{
    /// <summary>
    /// Компоненты продукта.
    /// </summary>
    public record ProductComponentsDto
    {
        /// <summary>
        /// Веб-серверы продукта.
        /// </summary>
        public List<ProductWebServerDto> WebServers { get; set; } = new List<ProductWebServerDto>();

        /// <summary>
        /// База данных продукта
        /// </summary>
        public List<ProductDatabaseDto> Databases { get; set; } = new List<ProductDatabaseDto>();

        /// <summary>
        /// Сервера приложений
        /// </summary>
        public List<ProductAppServerDto> AppServers { get; set; } = new List<ProductAppServerDto>();
    }
}
