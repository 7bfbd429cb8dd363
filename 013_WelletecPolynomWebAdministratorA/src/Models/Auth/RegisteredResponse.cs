namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Ответ регистрации администратора
    /// </summary>
    public class RegisteredResponse
    {
        /// <summary>
        /// Зарегистрирован ли администратор
        /// </summary>
        public bool Registered { get; set; }
    }
}
