/*
 * Ties a concept property source, a property owner and a formula together, each given as an
 * identifiable object. None carries a converter attribute, so the serializer options must be able
 * to build the interface type. Any one left out of the body stays null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ConceptPropertySource;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.ConceptPropertySource
{
    public class SetFormulaConceptPropertySourceRequest : WebApiRequest, ISetFormulaConceptPropertySourceRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject ConceptPropertySource { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject PropertyOwner { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public IIdentifiableObject Formula { get; set; }
    }
}
