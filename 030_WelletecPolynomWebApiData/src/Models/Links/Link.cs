/*
 * A named link from one source item to a list of linkable items, recording both ends of the link
 * definition it follows; the item list starts empty.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class Link : NamedObject, ILink
    {
        public IIdentifiableObject SourceLinkedItem { get; set; }

        public List<ILinkable> LinkedItems { get; set; } = [];

        public IIdentifiableObject LinkDefinitionEnd { get; set; }

        public IIdentifiableObject LinkDefinitionOtherEnd { get; set; }

        /// <summary>
        /// Set on its own; nothing in this class keeps it equal to LinkedItems.Count, so the two
        /// differ unless the caller sets both.
        /// </summary>
        public int LinkedItemsCount { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
