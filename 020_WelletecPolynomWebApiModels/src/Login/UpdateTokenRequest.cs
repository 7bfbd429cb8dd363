using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Login
{
    /// <summary>
    /// Запрос для обновления токена для аутентификации
    /// </summary>
    public class UpdateTokenRequest: WebApiRequest
    {
        /// <summary>
        /// Токен обновления
        /// </summary>
        public string RefreshToken { get; set; }
    }
}
