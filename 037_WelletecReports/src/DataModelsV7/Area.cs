/*
 * Plain rectangle given by four edge coordinates as doubles; a page keeps these in its list of
 * areas.
 */
namespace Welletec.Reports.DataModelsV7
{
    internal class Area
    {
        public double Left { get; set; } = default!;
        public double Top { get; set; } = default!;
        public double Right { get; set; } = default!;
        public double Bottom { get; set; } = default!;
    }
}
