/*
 * A measure entity returned together with its units: the basic unit is given by code, and the unit
 * list starts empty.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Measurements.All
{
    public class AllMeasureEntity : NamedObject, IAllMeasureEntity
    {
        public new string Id { get; set; }

        public string BasicUnitCode { get; set; }

        public string Code { get; set; }

        [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
        public new bool WriteAccess { get; set; }

        public List<IAllMeasureUnit> Units { get; set; } = [];
    }
}
