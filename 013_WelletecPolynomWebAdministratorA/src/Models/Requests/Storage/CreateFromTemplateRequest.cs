using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    /// <summary>
    /// Запрос на создание хранилища из шаблона.
    /// </summary>
    public class CreateFromTemplateRequest : WebApiRequest, ICreateFromTemplateRequest
    {
        /// <inheritdoc />
        public string StorageId { get; set; }

        /// <summary>
        /// Имя базы данных.
        /// </summary>
        public string InitialCatalog { get; set; }

        /// <summary>
        /// Шаблон базы данных.
        /// </summary>
        public IDatabaseTemplate DatabaseTemplate { get; set; }
    }
}
