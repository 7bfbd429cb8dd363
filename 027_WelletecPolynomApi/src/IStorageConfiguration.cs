using System;
using Welletec.Polynom.Tools;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Схема для работы с хранилищем (схема БД, а также провайдер, способ аутентификации и пр.)
    /// </summary>
    public interface IStorageConfiguration
    {
        /// <summary>
        /// Id
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Имя подключения
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Имя провайдера
        /// </summary>
        string ProviderType { get; set; }

        /// <summary>
        /// Источник данных
        /// </summary>
        string DataSource { get; set; }

        /// <summary>
        /// Порт
        /// </summary>
        int Port { get; set; }

        /// <summary>
        /// Исходный каталог (база данных)
        /// </summary>
        string InitialCatalog { get; set; }

        /// <summary>
        /// Схема
        /// </summary>
        string SchemaName { get; set; }

        /// <summary>
        /// Информация об аутентификации
        /// </summary>
        AuthorizationInfo AuthorizationInfo { get; set; }

        /// <summary>
        /// Создание клона
        /// </summary>
        /// <returns>Клон</returns>
        IStorageConfiguration Clone();
    }
}
