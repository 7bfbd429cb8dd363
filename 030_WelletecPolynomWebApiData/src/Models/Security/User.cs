using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Security
{
    /// <summary>
    ///     Класс, содержащий информацию о пользователе системы
    /// </summary>
    public class User : AccessControlObject, IUser
    {
        /// <summary>
        ///     Имя
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        ///     Отчество
        /// </summary>
        public string Patronymic { get; set; }

        /// <summary>
        ///     Фамилия
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        ///     Администратор
        /// </summary>
        public bool IsAdministrator { get; set; }

        /// <summary>
        ///     Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        ///     Полное имя
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        ///     Идентификатор в IM
        /// </summary>
        public string Im { get; set; }

        /// <summary>
        ///     Телефонный номер
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        ///     Фотография в бинарном формате
        /// </summary>
        [JsonIgnore]
        public string Photo { get; set; }

        /// <summary>
        ///     Признак того, что сотрудник имеет фотографию бинарном формате
        /// </summary>
        public bool HasPhoto { get; set; }

        /// <summary>
        ///     Дополнительная информация
        /// </summary>
        public string AdditionalInfo { get; set; }

        /// <summary>
        ///     Веб-страница
        /// </summary>
        public string Web { get; set; }

        /// <inheritdoc />
        public string Id { get; set; } = string.Empty;

        /// <inheritdoc />
        public string Description { get; set; } = string.Empty;

        /// <inheritdoc />
        public string Code { get; set; } = string.Empty;

        /// <inheritdoc />
        public string ExternalId { get; set; } = string.Empty;

        /// <inheritdoc />
        public string Login { get; set; } = string.Empty;

        /// <summary>
        ///     Ссылки на роли, к которым привязан пользователь
        /// </summary>
        public List<IRole> Roles { get; set; } = new List<IRole>();

        /// <summary>
        ///     Ссылки на должности, для которых возможно выполнять действия от лица пользователя-исполнителя
        /// </summary>
        public List<IPosition> Positions { get; set; } = new List<IPosition>();
    }
}
