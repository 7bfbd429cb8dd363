/*
 * Sets the unique flag of one concept property source. IsUnique has no initializer, so a body
 * omitting it yields false, indistinguishable from an explicit false. The source stays null if
 * absent.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    public class SetIsUniqueConceptPropertySourceRequest : WebApiRequest, ISetIsUniqueConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ConceptPropertySource { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public bool IsUnique { get; set; }
    }
}
