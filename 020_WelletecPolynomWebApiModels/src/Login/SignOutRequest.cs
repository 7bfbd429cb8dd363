using Welletec.Polynom.Web.Api.Models.Common;
using ClientTypes = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.ClientTypes;

namespace Welletec.Polynom.Web.Api.Models.Login
{
    /// <summary>
    /// Запрос для выхода из системы
    /// </summary>
    public class SignOutRequest : WebApiRequest
    {
        /// <summary>
        /// Тип клиента
        /// </summary>
        public ClientTypes ClientTypes { get; set; } = ClientTypes.Client;
    }
}
