/*
 * Names a group through an IdentifiableObjectRequest and one concept by integer id.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Security
{
    public class GroupConceptsEditRequest : WebApiRequest
    {
        public IdentifiableObjectRequest GroupIdentifier { get; set; }

        public int ConceptId { get; set; }
    }
}
