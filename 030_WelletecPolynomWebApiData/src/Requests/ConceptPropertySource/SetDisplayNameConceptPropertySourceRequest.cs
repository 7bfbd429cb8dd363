/*
 * Names a concept property source and the display name to give it. An omitted NewDisplayName
 * arrives as null. The source object, which has no converter attribute, relies on converters from
 * the serializer options.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    public class SetDisplayNameConceptPropertySourceRequest : WebApiRequest, ISetDisplayNameConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ConceptPropertySource { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public string NewDisplayName { get; set; }
    }
}
