using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Security
{
    /// <summary>
    /// Запрос на редактирование групп понятий с привязкой к понятию
    /// </summary>
    public class GroupConceptsEditRequest : WebApiRequest, IGroupConceptsEditRequest
    {
        /// <inheritdoc />
        public IIdentifiableObject GroupIdentifier { get; set; }
    
        /// <inheritdoc />
        public int ConceptId { get; set; }
    }
}
