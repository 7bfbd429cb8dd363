/*
 * Defines a kind of link: codes, description, source and destination ends, multiplicity,
 * direction, a filtering flag and an owning group referenced by identity.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class LinkDefinition : NamedObject, ILinkDefinition
    {
        public new string Id { get; set; } = string.Empty;

        public string AbsoluteCode { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Source and Destination hold full end objects, while each end refers back to its
        /// definition and opposite end only through identifiable references.
        /// </summary>
        public ILinkDefinitionEnd Source { get; set; }

        public ILinkDefinitionEnd Destination { get; set; }

        public LinkDefinitionMultiplicity Multiplicity { get; set; }

        public LinkDefinitionDirection Direction { get; set; }

        public bool UseForFiltering { get; set; }

        public IIdentifiableObject OwnerGroup { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
