/*
 * Names one object through an identifier that is created empty by default, plus a page number and
 * size for paging its concept property sources.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class OwnConceptPropertySourceRequest: WebApiRequest
    {
        public IdentifiableObject Identifier { get; set; } = new IdentifiableObject();

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
