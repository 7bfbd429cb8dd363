namespace Welletec.Polynom.Wrapper.Security.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически при помощи StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ErrorStrings.resx, а затем перезапустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorStrings() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Security.Resources.ErrorStrings", typeof(ErrorStrings).Assembly);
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
        ///   Looks up a localized string similar to Управление дисциплиной внешней авторизации запрещено.
        /// </summary>
        internal static string ExternalAuthorizationDisable {
            get {
                return ResourceManager.GetString("ExternalAuthorizationDisable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при выполнении http запроса к системе во внешней системе аутентификации.
        ///Получено сообщение: {0}..
        /// </summary>
        internal static string ExternalAuthorizationHttpRequestException {
            get {
                return ResourceManager.GetString("ExternalAuthorizationHttpRequestException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uri для внешней авторизации не доступен..
        /// </summary>
        internal static string ExternalAuthorizationUriIsNotAvailable {
            get {
                return ResourceManager.GetString("ExternalAuthorizationUriIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Не указано значение параметра внешней авторизации Uri..
        /// </summary>
        internal static string ExternalAuthorizationUriIsNotSpecified {
            get {
                return ResourceManager.GetString("ExternalAuthorizationUriIsNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при выполнении входа. Неверное имя пользователя или пароль..
        /// </summary>
        internal static string LoginOrPasswordAreIncorrect {
            get {
                return ResourceManager.GetString("LoginOrPasswordAreIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to В параметрах внешней авторизации указано неверное значение Uri.
        ///Необходимо указать схему http или https..
        /// </summary>
        internal static string NotValidExternalAuthorizationUri {
            get {
                return ResourceManager.GetString("NotValidExternalAuthorizationUri", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при сохранении параметров пользователя. Указано {0} последних выбранных значений справочника. Допустимое значение: {1}.
        /// </summary>
        internal static string UserOptionsImLastSelectedMaxCount {
            get {
                return ResourceManager.GetString("UserOptionsImLastSelectedMaxCount", resourceCulture);
            }
        }
    }
}
