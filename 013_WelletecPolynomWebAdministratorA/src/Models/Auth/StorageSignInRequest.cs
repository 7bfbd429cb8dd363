using Microsoft.AspNetCore.Mvc;

using Welletec.Polynom.Web.Api.RequestValidation;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Auth
{
    /// <summary>
    /// Запрос на авторизацию в хранилище
    /// </summary>
    public class StorageSignInRequest : BaseValidationModel
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string? StorageId { get; set; }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string? UserName { get; set; }
        
        /// <summary>
        /// Пароль пользователя
        /// </summary>
        public string? Password { get; set; }

        /// <summary>
        /// Авторизовывать по корпоративной учетной записи Windows
        /// </summary>
        public bool IsWindowsAuthorization { get; set; }
    }
}
