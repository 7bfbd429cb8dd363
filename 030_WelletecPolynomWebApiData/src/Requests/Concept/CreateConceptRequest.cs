/*
 * Body for creating a concept from a Parent object, read through IdentifiableObjectConverter, and
 * a Name string. Neither has an initializer, so either one missing from the JSON stays null.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept
{
    public class CreateConceptRequest : WebApiRequest, ICreateConceptRequest
    {
        /// <inheritdoc/>
        [JsonInclude]
        [JsonConverter(typeof(IdentifiableObjectConverter))]
        public IIdentifiableObject Parent { get; set; }

        /// <inheritdoc/>
        [JsonInclude]
        public string Name { get; set; }
    }
}
