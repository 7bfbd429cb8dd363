using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition
{
    /// <inheritdoc cref="ISetMoveToGroupPropertyDefinitionGroupRequest"/>
    public class SetMoveToGroupPropertyDefinitionGroupRequest : WebApiRequest, ISetMoveToGroupPropertyDefinitionGroupRequest
    {
        /// <inheritdoc/>
        public IIdentifiableObject? Identifier { get; set; }
        /// <inheritdoc/>
        public IIdentifiableObject? Group { get; set; }
    }
}
