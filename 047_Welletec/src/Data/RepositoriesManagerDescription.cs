namespace Welletec.Data
{
    /// <summary>
    /// Информация об менеджере репозиториев
    /// </summary>
    public class RepositoriesManagerDescription
    {
        /// <summary>
        /// Конструктор описания
        /// </summary>
        public RepositoriesManagerDescription ()
        {
            // Every string defaults to empty rather than null, so callers can use the values
            // without checking for null.
            Name = string.Empty;
            DisplayName = string.Empty;
            Icon = null;
            SupportedProviders = string.Empty;
            // Import and export are off until they are set explicitly. The matching provider lists
            // are read only when these flags are true.
            AllowImport = false;
            AllowExport = false;
            SupportedImportProviders = string.Empty;
            SupportedExportProviders = string.Empty;
            // RepositoryLocation.Empty is a single shared instance. Sharing it is fine because a
            // location's properties cannot be changed after construction.
            DefaultRepositoryLocation = RepositoryLocation.Empty;
        }


        /// <summary>
        /// Название менеджера
        /// </summary>
        public string Name
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Отображаемое название менеджера
        /// </summary>
        public string DisplayName 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Иконка менеджера
        /// </summary>
        public object Icon 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Поддерживаемые источники репоизтория
        /// </summary>
        public string SupportedProviders 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Разрешить импорт
        /// </summary>
        public bool AllowImport
        {
            get;
            set;
        }

        /// <summary>
        /// Разрешить экспорт
        /// </summary>
        public bool AllowExport
        {
            get;
            set;
        }

        /// <summary>
        /// Поддерживаемые источники репоизтория для импорта, при AllowImport = true
        /// </summary>
        public string SupportedImportProviders
        {
            get;
            set;
        }

        /// <summary>
        /// Поддерживаемые источники репоизтория для экспорта, при AllowExport = true
        /// </summary>
        public string SupportedExportProviders
        {
            get;
            set;
        }

        /// <summary>
        /// Расположение репозитория по умолчанию.
        /// </summary>
        public RepositoryLocation DefaultRepositoryLocation
        {
            get;
            set;
        }
    }
}
