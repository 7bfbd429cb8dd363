/*
 * Top-level container holding a list of measure entities, which starts empty.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;

namespace Welletec.Polynom.Web.Api.Data.Models.Measurements.All
{
    public class AllMeasurement : IAllMeasurement
    {
        public List<IAllMeasureEntity> Entities { get; set; } = [];
    }
}
