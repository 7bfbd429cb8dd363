using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на задание специализированного доступа для понятия
    /// </summary>
    public class ConceptRightSettingsRequest : GroupConceptsEditRequest, IConceptRightSettingsRequest
    {
        /// <inheritdoc />
        public IConceptStructureRight Right { get; set; }
    }
}
