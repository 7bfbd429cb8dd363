using System;

namespace Welletec.Polynom.Engine.Core.Entity.ObjectSpace
{
    /// <summary>
    /// Информация о хранилище данных
    /// </summary>
    public struct StorageInfo
    {
        /// <summary>
        /// Only the creation date and model version are given. The identifiers, port and text
        /// fields start as Guid.Empty, zero and empty strings, not null.
        /// </summary>
        public StorageInfo(DateTime dateOfCreation, Version version)
        {
            Id = Guid.Empty;
            ShortId = 0;
            ProviderType = "";
            DataSource = "";
            Port = 0;
            InitialCatalog = "";
            DateOfCreation = dateOfCreation;
            Version = version;
        }

        /// <summary>
        /// Идентификатор БД.
        /// </summary>
        public System.Guid Id;
        /// <summary>
        /// Краткий идентификатор БД.
        /// </summary>
        public int ShortId;
        /// <summary>
        /// Провайдер доступа к СУБД.
        /// </summary>
        public string ProviderType;
        /// <summary>
        /// Сервер БД.
        /// </summary>
        public string DataSource;
        /// <summary>
        /// Порт сервера
        /// </summary>
        public int Port;
        /// <summary>
        /// Имя БД.
        /// </summary>
        public string InitialCatalog;
        /// <summary>
        /// Дата создания.
        /// </summary>
        public DateTime DateOfCreation;
        /// <summary>
        /// Версия модели БД.
        /// </summary>
        public System.Version Version;
    }
}
