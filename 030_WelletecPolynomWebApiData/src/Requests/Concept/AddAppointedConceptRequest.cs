/*
 * Request body naming a concept appointer and a concept on top of what IdentifierRequest carries.
 * Each is read by an UnmanagedObjectIdentifierConverter parameterized with the converter for its
 * kind.
 */
using Welletec.Polynom.Web.Api.Data.Converters;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes.Resolver;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Concept
{
    public class AddAppointedConceptRequest : IdentifierRequest, IAddAppointedConceptRequest
    {
        /// <summary>
        /// System.Text.Json calls this converter only when the property appears in the body, so an
        /// omitted appointer stays null.
        /// </summary>
        [JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptAppointerConverter>))]
        public IIdentifierRequest ConceptAppointer { get; set; }

        [JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptConverter>))]
        public IIdentifierRequest Concept { get; set; }
    }
}
