/*
 * Pairs a catalog identifier, wrapped as an IdentifiableObjectRequest, with a StructureRight
 * value; the identifier starts null.
 */
using Welletec.Polynom.Web.Api.Data.Security;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Security
{
    public class CatalogRightSettingsRequest: WebApiRequest
    {
        public IdentifiableObjectRequest CatalogIdentifier { get; set; }

        public StructureRight Right { get; set; }
    }
}
