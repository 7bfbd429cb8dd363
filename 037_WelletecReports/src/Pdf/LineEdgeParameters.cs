/*
 * Fixed shapes for line ends: a dot radius of three pixels converted to millimetres, and two point
 * sequences whose tip sits at the origin with every other point at negative X.
 */
using System.Drawing;

namespace Welletec.Reports.Pdf
{
    internal static class LineEdgeParameters
    {
        public static readonly float DotRadiusInMillimeters = (float)Convert.PixelsToMillimeters(3);
        /// <summary>
        /// Both sequences return to the origin and then repeat their first segment.
        /// </summary>
        public static PointF[] Arrow { get; } = new PointF[]
        {
            new PointF(0F, 0F),
            new PointF(-4F, -1.2F),
            new PointF(-3.5F, 0F),
            new PointF(-4F, 1.2F),
            new PointF(0F, 0F),
            new PointF(-4F, -1.2F)
        };

        public static PointF[] RectangularArrow { get; } = new PointF[]
        {
            new PointF(0F, 0F),
            new PointF(-2.2F, -1.6F),
            new PointF(-2.2F, 1.6F),
            new PointF(0F, 0F),
            new PointF(-2.2F, -1.6F),
        };
    }
}
