/*
 * Adds to IdentifierRequest a list of integers for the appointed concepts, kept in the order of
 * the JSON array. A missing list leaves the empty default.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Requests.Data
{
    public class AppointedConceptsOrderRequest : IdentifierRequest, IAppointedConceptsOrderRequest
    {
        [JsonInclude]
        public List<int> AppointedConcepts { get; set; } = [];
    }
}
