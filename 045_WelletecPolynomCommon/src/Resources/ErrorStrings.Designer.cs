namespace Welletec.Polynom.Common.Resources {
    /// <summary>
    ///   A strongly-typed resource class over ErrorStrings.resx.
    /// </summary>
    public class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal ErrorStrings() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Welletec.Polynom.Common.Resources.ErrorStrings", typeof(ErrorStrings).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        
        /// <summary>Файл конфигурации "{0}" не найден.</summary>
        public static string ConfigurationFileNotFound => ResourceManager.GetString("ConfigurationFileNotFound", Culture);
        
        /// <summary>Тип базы данных не поддерживается.</summary>
        public static string DoNotSupportDatabaseType => ResourceManager.GetString("DoNotSupportDatabaseType", Culture);
    }
}
