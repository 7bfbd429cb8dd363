using FluentValidation;

using Welletec.Polynom.Web.Api.RequestValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на восстановление пароля администратора
    /// </summary>
    public class ForgotPasswordRequest : BaseValidationModel
    {
        /// <summary>
        /// Логин администратора
        /// </summary>
        public string? Login { get; set; }
    }
}
