namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Ответ восстановление пароля администратора
    /// </summary>
    public class ForgotPasswordResponse
    {
        /// <summary>
        /// Логин для которого нужно сбросить пароль
        /// </summary>
        public string? Login { get; set; }

        /// <summary>
        /// Настоящий путь до файла
        /// </summary>
        public string? TokenPath { get; set; }
    }
}
