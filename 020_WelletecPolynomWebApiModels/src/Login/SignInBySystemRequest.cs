using Welletec.Polynom.Web.Api.Models.Common;
using ClientTypes = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.ClientTypes;

namespace Welletec.Polynom.Web.Api.Models.Login
{
    /// <summary>
    /// Запрос для входа в систему без ввода имени и пароля пользователя
    /// </summary>
    public class SignInBySystemRequest: WebApiRequest
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string StorageId { get; set; }

        /// <summary>
        /// Идентификатор модуля
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Тип клиента
        /// </summary>
        public ClientTypes? ClientType { get; set; }
    }
}
