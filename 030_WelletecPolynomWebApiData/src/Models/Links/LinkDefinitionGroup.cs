/*
 * A named group of link definitions; ParentGroup references another group by identity, so groups
 * can nest into a tree.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class LinkDefinitionGroup : NamedObject, ILinkDefinitionGroup
    {
        public IIdentifiableObject ParentGroup { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
