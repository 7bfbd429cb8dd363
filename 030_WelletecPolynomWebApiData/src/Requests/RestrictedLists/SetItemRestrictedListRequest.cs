/*
 * Request data that pairs the inherited identifier with an owner reference and a boolean Value.
 * Value is held in an Optional wrapper, while Owner is a plain reference.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class SetItemRestrictedListRequest : IdentifierRequest, ISetItemRestrictedListRequest
    {
        public IIdentifiableObject Owner { get; set; }
        public Optional<bool> Value { get; set; }
    }
}
