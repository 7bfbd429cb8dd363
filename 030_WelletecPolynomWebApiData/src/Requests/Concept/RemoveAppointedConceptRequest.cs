/*
 * Same shape as the add request for appointed concepts: a concept appointer and a concept over
 * IdentifierRequest. Each is read by an UnmanagedObjectIdentifierConverter parameterized with the
 * converter for its kind.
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
    public class RemoveAppointedConceptRequest : IdentifierRequest, IRemoveAppointedConceptRequest
    {
        /// <summary>
        /// This converter runs only for a property present in the body, so an omitted appointer
        /// stays null.
        /// </summary>
        [JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptAppointerConverter>))]
        public IIdentifierRequest ConceptAppointer { get; set; }

        [JsonConverter(typeof(UnmanagedObjectIdentifierConverter<ConceptConverter>))]
        public IIdentifierRequest Concept { get; set; }
    }
}
