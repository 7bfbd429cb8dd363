/*
 * One end of a link definition, with its names, codes and multiplicity, plus identity references
 * to the definition that owns it and to the opposite end.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Links
{
    public class LinkDefinitionEnd : IdentifiableObject, ILinkDefinitionEnd
    {
        public string Code { get; set; }

        public string FullName { get; set; } = string.Empty;

        public string ShortName { get; set; } = string.Empty;

        public string RefersAs { get; set; } = string.Empty;

        public string AbsoluteCode { get; set; }

        public LinkEndMultiplicity Multiplicity { get; set; }

        /// <summary>
        /// Stored separately from Multiplicity; nothing in this class derives one from the other,
        /// so both must be set together to stay consistent.
        /// </summary>
        public bool IsMultiple { get; set; }

        public IIdentifiableObject Definition { get; set; }

        public IIdentifiableObject OtherEnd { get; set; }

        public bool Aggregate { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
