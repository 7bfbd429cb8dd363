/*
 * Looks up by a Code string within a Concept. Concept has no converter attribute, so the
 * serializer options must be able to build its interface type. Either value is null when omitted.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    public class GetByCodeConceptPropertySourceRequest : WebApiRequest, IGetByCodeConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject Concept { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public string Code { get; set; }
    }
}
