/*
 * Request data naming one restricted list and one role item as identifiable references. It derives
 * straight from WebApiRequest, so the list is given by its own List property instead of an
 * inherited identifier.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class GetRoleItemRestrictedListRequest : WebApiRequest, IGetRoleItemRestrictedListRequest
    {
        public IIdentifiableObject List { get; set; }
        public IIdentifiableObject RoleItem { get; set; }
    }
}
