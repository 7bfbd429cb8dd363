namespace Welletec.Polynom.StorageService.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и прочего.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorStrings() {
        }
        
        /// <summary>
        ///   Возвращается кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.StorageService.Resources.ErrorStrings", typeof(ErrorStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на У вас нет прав доступа к директории &quot;{0}&quot;..
        /// </summary>
        internal static string AccsessDeniedExtractionPath {
            get {
                return ResourceManager.GetString("AccsessDeniedExtractionPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных не существует или к ней нельзя подключиться. Проверьте параметры подключения к базе данных после повторной попытки. Детали:
        ///
        ///{0}. /// </summary>
        internal static string DatabaseConnectionError {
            get {
                return ResourceManager.GetString("DatabaseConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных &quot;{0}&quot; уже существует. Укажите другое имя..
        /// </summary>
        internal static string DatabaseExists {
            get {
                return ResourceManager.GetString("DatabaseExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя базы данных не должно начинаться с цифры..
        /// </summary>
        internal static string DatabaseNameBeginWithNumber {
            get {
                return ResourceManager.GetString("DatabaseNameBeginWithNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не указан путь для извлечения шаблона..
        /// </summary>
        internal static string EmptyExtractionPath {
            get {
                return ResourceManager.GetString("EmptyExtractionPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отсутствует файл для импорта базы данных..
        /// </summary>
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя базы данных должно содержать только латинские буквы, цифры и знаки . @ $ _ - и не начинаться с цифры..
        /// </summary>
        internal static string InvalidDatabaseName {
            get {
                return ResourceManager.GetString("InvalidDatabaseName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя базы данных должно содержать только латинские буквы, цифры и знаки . _ - и не начинаться с цифры..
        /// </summary>
        internal static string InvalidInitialCatalogName {
            get {
                return ResourceManager.GetString("InvalidInitialCatalogName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указан неверный сетевой путь к серверу &quot;{0}&quot;..
        /// </summary>
        internal static string LocationNetworkPath {
            get {
                return ResourceManager.GetString("LocationNetworkPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На диске недостаточно свободного места. Требуется как минимум: {0} байт..
        /// </summary>
        internal static string NoDiskSpace {
            get {
                return ResourceManager.GetString("NoDiskSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для экспорта server административные права..
        /// </summary>
        internal static string OracleExp {
            get {
                return ResourceManager.GetString("OracleExp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для импорта требуются административные права..
        /// </summary>
        internal static string OracleImp {
            get {
                return ResourceManager.GetString("OracleImp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для создания резервной копии требуются административные права..
        /// </summary>
        internal static string PostgreSQLdbdump {
            get {
                return ResourceManager.GetString("PostgreSQLdbdump", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для загрузки резервной копии требуются административные права..
        /// </summary>
        internal static string PostgreSQLdbrestore {
            get {
                return ResourceManager.GetString("PostgreSQLdbrestore", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удается найти или получить файлы базы данных..
        /// </summary>
        internal static string RestoreFileDatabase {
            get {
                return ResourceManager.GetString("RestoreFileDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на База данных содержит схему &quot;{0}&quot;, необходимо выбрать другую базу данных со свободной схемой..
        /// </summary>
        internal static string SchemaExists {
            get {
                return ResourceManager.GetString("SchemaExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &quot;{0}&quot; не обладает административными правами на сервере..
        /// </summary>
        internal static string ServerAdministratorRightsRequired {
            get {
                return ResourceManager.GetString("ServerAdministratorRightsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удается найти базу данных в &quot;{0}&quot;..
        /// </summary>
        internal static string StorageNotFound {
            get {
                return ResourceManager.GetString("StorageNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не указан шаблон..
        /// </summary>
        internal static string TemplateNotSelected {
            get {
                return ResourceManager.GetString("TemplateNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При указании сетевого пути к данным, сетевой путь указывать необходимо на хосте полученного из пути данных.
        /// </summary>
        internal static string ToShareLocalhostHeader {
            get {
                return ResourceManager.GetString("ToShareLocalhostHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пользователь базы данных должен быть владельцем .
        /// </summary>
        internal static string UserMustOwnerDatabase {
            get {
                return ResourceManager.GetString("UserMustOwnerDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удается найти или получить файл резервной копии базы данных..
        /// </summary>
        internal static string WrongBackupFile {
            get {
                return ResourceManager.GetString("WrongBackupFile", resourceCulture);
            }
        }
    }
}
