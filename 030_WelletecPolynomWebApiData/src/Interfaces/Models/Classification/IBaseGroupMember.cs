/*
 * Anything placed in a base group, holding a reference to that owning group.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification
{
    public interface IBaseGroupMember
    {
        IIdentifiableObject OwnerBaseGroup { get; set; }
    }
}
