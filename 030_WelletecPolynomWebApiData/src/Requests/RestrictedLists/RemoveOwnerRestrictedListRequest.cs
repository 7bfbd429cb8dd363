/*
 * Request data for removing an owner from a restricted list. It has the same shape as the
 * add-owner request: the inherited identifier plus the owner reference.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class RemoveOwnerRestrictedListRequest : IdentifierRequest, IRemoveOwnerRestrictedListRequest
    {
        public IIdentifiableObject Owner { get; set; }
    }
}
