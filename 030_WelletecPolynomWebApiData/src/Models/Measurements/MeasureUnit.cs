/*
 * A named measure unit that points to its entity by identity and stores its conversion factor and
 * offset from the basic unit as doubles.
 */
using System.Text.Json.Serialization;

using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Measurements
{
    public class MeasureUnit : NamedObject, IMeasureUnit
    {
        [JsonIgnore]
        public static Guid DimensionlessMeasureUnitGuid = Guid.Parse("487d5498-fdaf-4596-b1cb-8352fbdcf067");

        public new string Id { get; set; }

        public Guid Uid { get; set; }

        public string Code { get; set; }

        public bool IsBasic { get; set; }

        public string Designation { get; set; }

        /// <summary>
        /// Unlike AllMeasureUnit, where these are strings defaulting to empty, here they are
        /// doubles defaulting to 0, so converting between the two models needs parsing and
        /// formatting.
        /// </summary>
        public double FromBasicFactor { get; set; }

        public double FromBasicOffset { get; set; }

        public IIdentifiableObject MeasureEntity { get; set; }

        public string CodeOkei { get; set; }

        public string InternationalDesignationOkei { get; set; }

        public string InternationalLiteralDesignation { get; set; }

        public string LiteralDesignation { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }
    }
}
