using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на удаление специализированного доступа
    /// </summary>
    public class RemoveRightRequest : IRemoveRightRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject StructureItem { get; set; }

        /// <inheritdoc />
        public IIdentifiableObject AccessSubject { get; set; }
    }
}
