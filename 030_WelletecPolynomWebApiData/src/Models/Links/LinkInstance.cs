/*
 * One concrete connection between two linkable items, recording the link on each side and both
 * items; the items are referenced by identity, while the links are held as full ILink objects.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class LinkInstance : IdentifiableObject, ILinkInstance
    {
        public new string Id { get; set; } = string.Empty;

        public ILink SourceLink { get; set; }

        public ILink DestinationLink { get; set; }

        public IIdentifiableObject SourceLinkableItem { get; set; }

        public IIdentifiableObject DestinationLinkableItem { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
