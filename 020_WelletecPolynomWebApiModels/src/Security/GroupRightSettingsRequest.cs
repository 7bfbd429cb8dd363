/*
 * Pairs a group, wrapped as an IdentifiableObjectRequest, with a GroupRight value; the group
 * starts null.
 */
using Welletec.Polynom.Web.Api.Data.Security;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Security
{
    public class GroupRightSettingsRequest : WebApiRequest
    {
        public IdentifiableObjectRequest GroupIdentifier { get; set; }

        public GroupRight Right { get; set; }
    }
}
