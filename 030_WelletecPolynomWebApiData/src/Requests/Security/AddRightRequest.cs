using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на добавление специализированного доступа
    /// </summary>
    public class AddRightRequest : IAddRightRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject StructureItem { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject AccessSubject { get; set; }
    }
}
