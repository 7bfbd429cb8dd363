/*
 * Pairs a concept with a property definition for creating a concept property source. Neither
 * property has a converter attribute, so reading these interface-typed values relies on converters
 * in the serializer options. A missing one stays null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    public class CreateConceptPropertySourceRequest : WebApiRequest, ICreateConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject Concept { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject PropertyDefinition { get; set; }
    }
}
