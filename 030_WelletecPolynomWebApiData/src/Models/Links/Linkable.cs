/*
 * Wraps a linked element together with the group that owns it; Link.LinkedItems holds a list of
 * objects of this interface for each link.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class Linkable : IdentifiableObject, ILinkable
    {
        public IIdentifiableObject LinkedElement { get; set; }

        public IIdentifiableObject OwnerGroup { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
