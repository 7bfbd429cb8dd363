namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Ответ на запрос регистрации администратора
    /// </summary>
    public class SignUpTokenPathResponse
    {
        /// <summary>
        /// Настоящий путь до файла
        /// </summary>
        public string? TokenPath { get; set; }
    }
}
