namespace Welletec.Polynom.Tools.Config
{
    /// <summary>
    /// Схема для работы с хранилищем (схема БД, а также провайдер, способ аутентификации и пр.)
    /// </summary>
    public interface IStorageConfiguration
    {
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

        int Port { get; set; }

        /// <summary>
        /// Исходный каталог (база данных)
        /// </summary>
        string InitialCatalog { get; set; }

        string SchemaName { get; set; }

        /// <summary>
        /// Информация об аутентификации
        /// </summary>
        AuthorizationInfo AuthorizationInfo { get; set; }

        IStorageConfiguration Clone();
    }
}
