using Welletec.Polynom.Api.Factories;

namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Набор методов фабрику для создания пользователей напрямую от провайдера базы данных.
    /// </summary>
    public static class DirectlyUserCreationFactory
    {
        /// <summary>
        /// Выполняет создание пользователя напрямую от провайдера базы данных.
        /// </summary>
        /// <param name="login">Логин добавляемого пользователя.</param>
        /// <param name="isWindowsAuthorization">True - использовать Windows-аутентификацию при входе в Поставку.</param>
        /// <param name="password">Пароль добавляемого пользователя. Не задается при isWindowsAuthorization равном true.</param>
        /// <param name="sessionDefinition">Настройка для открытия сессии.</param>
        /// <param name="creatingUserLogin">Логин создающего пользователя.</param>
        /// <param name="creatingUserIsWindowsAuthorization">Признак способа аутентификации создающего пользователя. True - использовать Windows-аутентификацию.</param>
        /// <param name="creatingUserPassword">Пароль создающего пользователя. Не задается, если creatingUserIsWindowsAuthorization равно true.</param>
        public static void CreateUser(string login, bool isWindowsAuthorization, string password, ISessionDefinition sessionDefinition, string creatingUserLogin, bool creatingUserIsWindowsAuthorization, string creatingUserPassword)
        {
            // Only forwards the arguments; checking them, and any failure on the server or
            // database, comes from SessionFactoryImpl.
            SessionFactoryImpl.CreateUserDirectly(login, isWindowsAuthorization, password, sessionDefinition, creatingUserLogin, creatingUserIsWindowsAuthorization, creatingUserPassword);
        }
    }
}
