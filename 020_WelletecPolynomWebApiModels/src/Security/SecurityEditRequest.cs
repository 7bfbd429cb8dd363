/*
 * Names a structure item and an access subject, each as an IdentifiableObjectRequest defaulting to
 * null.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Security
{
    public class SecurityEditRequest : WebApiRequest
    {
        public IdentifiableObjectRequest StructureItem { get; set; }

        public IdentifiableObjectRequest AccessSubject { get; set; }
    }
}
