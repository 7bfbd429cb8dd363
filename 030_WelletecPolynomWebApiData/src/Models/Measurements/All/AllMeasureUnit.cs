/*
 * A measure unit as listed under its entity, with names, designations and conversion figures from
 * the basic unit, kept as strings that default to empty.
 */
using System.Text.Json.Serialization;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Measurements.All
{
    public class AllMeasureUnit : IAllMeasureUnit
    {
        /// <summary>
        /// Shared static value with the same literal as in MeasureUnit; the two declarations are
        /// separate, so a change to one must be repeated in the other.
        /// </summary>
        [JsonIgnore]
        public static Guid DimensionlessMeasureUnitGuid = Guid.Parse("487d5498-fdaf-4596-b1cb-8352fbdcf067");

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid Uid { get; set; }

        public string Code { get; set; }

        public bool IsBasic { get; set; }

        public string Designation { get; set; }

        public string FromBasicFactor { get; set; } = string.Empty;

        public string FromBasicOffset { get; set; } = string.Empty;

        public string CodeOkei { get; set; }

        public string InternationalDesignationOkei { get; set; }

        public string InternationalLiteralDesignation { get; set; }

        public string LiteralDesignation { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public bool WriteAccess { get; set; }
    }
}
