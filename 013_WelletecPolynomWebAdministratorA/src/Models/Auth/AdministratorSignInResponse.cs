namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Ответ авторизации администратора
    /// </summary>
    public class AdministratorSignInResponse
    {
        /// <summary>
        /// Токен сессии
        /// </summary>
        public string Token { get; set; } = string.Empty;

        /// <summary>
        /// Токен пользователя
        /// </summary>
        public string? RefreshToken { get; set; }

        /// <summary>
        /// Идентификатор администратора
        /// </summary>
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Логин администратора
        /// </summary>
        public string Login { get; set; } = string.Empty;
    }
}
