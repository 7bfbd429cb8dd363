using Welletec.Polynom.Web.Api.Models.Common;
using ClientTypes = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.ClientTypes;

namespace Welletec.Polynom.Web.Api.Models.Login
{
    /// <summary>
    /// ClientType is nullable, so an omitted value can be told apart from any enum member.
    /// </summary>
    public class SignInRequest : WebApiRequest
    {
        /// <summary>
        /// Идентификатор хранилища
        /// </summary>
        public string StorageId { get; set; }
        /// <summary>
        /// Логин пользователя
        /// </summary>
        public string Login { get; set; }
        /// <summary>
        /// Пароль пользователя
        /// </summary>
        public string Password { get; set; }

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
