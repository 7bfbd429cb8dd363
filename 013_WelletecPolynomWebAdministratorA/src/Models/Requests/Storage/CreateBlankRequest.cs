using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    /// <summary>
    /// Запрос на создание пустого хранилища.
    /// </summary>
    public class CreateBlankRequest : WebApiRequest, ICreateBlankRequest
    {
        /// <inheritdoc />
        public string StorageId { get; set; }

        /// <summary>
        /// Имя базы данных.
        /// </summary>
        public string InitialCatalog { get; set; }
    }
}
