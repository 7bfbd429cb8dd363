/*
 * Request data for adding an owner to a restricted list, pairing the identifier inherited from
 * IdentifierRequest with a reference to the owner.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class AddOwnerRestrictedListRequest : IdentifierRequest, IAddOwnerRestrictedListRequest
    {
        public IIdentifiableObject Owner { get; set; }
    }
}
