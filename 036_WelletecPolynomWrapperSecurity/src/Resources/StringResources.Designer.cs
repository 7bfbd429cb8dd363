namespace Welletec.Polynom.Wrapper.Security.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически при помощи StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл StringResources.resx, а затем перезапустите ResGen
    // с параметром /str или перестройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Welletec.Polynom.Wrapper.Security.Resources.StringResources", typeof(StringResources).Assembly);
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
        ///   Looks up a localized string similar to Ошибка при выполнении входа. Сообщение от внешней системы аутентификации: &quot;{0}&quot;.
        /// </summary>
        internal static string ExternalAuthorizationUsageException {
            get {
                return ResourceManager.GetString("ExternalAuthorizationUsageException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пользователь {0} уже использовался приложением, сейчас самому пользователю удалить его невозможно..
        /// </summary>
        internal static string SecurityCannotDeleteCurrentUserException {
            get {
                return ResourceManager.GetString("SecurityCannotDeleteCurrentUserException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Невозможно войти в систему как анонимный пользователь, когда уже используется какой-либо другой пользователь..
        /// </summary>
        internal static string SecurityCannotLoginAnonymousWhenIsSomeUserException {
            get {
                return ResourceManager.GetString("SecurityCannotLoginAnonymousWhenIsSomeUserException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Невозможно войти в систему. Пользователю не назначено ни одной роли.
        ///Пожалуйста, обратитесь к администратору системы. .
        /// </summary>
        internal static string SecurityCannotLoginByUserWithoutRolesException {
            get {
                return ResourceManager.GetString("SecurityCannotLoginByUserWithoutRolesException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пользователь {0} последний обладающий правом администратора, снять это право с него невозможно..
        /// </summary>
        internal static string SecurityCannotRemoveAdminRightFromLastUserException {
            get {
                return ResourceManager.GetString("SecurityCannotRemoveAdminRightFromLastUserException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Невозможно изменить свойство IsAdministrator для текущего пользователя..
        /// </summary>
        internal static string SecurityCannotToChangeIsAdministratorCurrentUserException {
            get {
                return ResourceManager.GetString("SecurityCannotToChangeIsAdministratorCurrentUserException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при выполнении входа. Неверное имя пользователя или пароль..
        /// </summary>
        internal static string SecurityLoginOrPasswordAreIncorrectException {
            get {
                return ResourceManager.GetString("SecurityLoginOrPasswordAreIncorrectException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при сохранении информации о пользователе. Не задан пароль..
        /// </summary>
        internal static string SecurityPasswordIsEmptyException {
            get {
                return ResourceManager.GetString("SecurityPasswordIsEmptyException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пользователь {0} уже существует..
        /// </summary>
        internal static string SecurityUserAlreadyExistsException {
            get {
                return ResourceManager.GetString("SecurityUserAlreadyExistsException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Пользователь {0} не зарегистрирован. Обратитесь к администратору системы..
        /// </summary>
        internal static string SecurityUserIsNotRegisteredException {
            get {
                return ResourceManager.GetString("SecurityUserIsNotRegisteredException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ошибка при выполнении входа. {0}.
        /// </summary>
        internal static string UserStatusAuthorizationException {
            get {
                return ResourceManager.GetString("UserStatusAuthorizationException", resourceCulture);
            }
        }
    }
}
