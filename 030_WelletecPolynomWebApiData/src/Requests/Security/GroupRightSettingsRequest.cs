using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на задание специализированного доступа для группы справочников
    /// </summary>
    public class GroupRightSettingsRequest : WebApiRequest, IGroupRightSettingsRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject GroupIdentifier { get; set; }

        /// <inheritdoc />
        public IGroupStructureRight StructureRight { get; set; }
    }
}
