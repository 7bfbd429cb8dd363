using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на задание специализированного доступа для каталога
    /// </summary>
    public class CatalogRightSettingsRequest : WebApiRequest, ICatalogRightSettingsRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject CatalogIdentifier { get; set; }

        /// <inheritdoc />
        public IStructureRight Right { get; set; }
    }
}
