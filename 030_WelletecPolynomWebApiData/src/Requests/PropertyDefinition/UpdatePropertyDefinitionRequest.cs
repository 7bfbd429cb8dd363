using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.PropertyDefinition
{
    /// <inheritdoc cref="IUpdatePropertyDefinitionRequest"/>
    public class UpdatePropertyDefinitionRequest : IdentifierRequest, IUpdatePropertyDefinitionRequest
    {
        /// <inheritdoc/>
        public string? Name { get; set; }
        /// <inheritdoc/>
        public string? Description { get; set; }
        /// <inheritdoc/>
        public string? Code { get; set; }

        /// <inheritdoc />
        public PropertyType? Type { get; set; } = PropertyType.Undefined;
        /// <inheritdoc />
        public int? MeasureEntityId { get; set; }
    }
}
