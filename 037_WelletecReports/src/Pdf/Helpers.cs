/*
 * Shared constants and small helpers for drawing report elements as PDF paths, with lengths in
 * millimetres.
 */
using Welletec.Pdf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Welletec.Reports.Pdf
{
    internal static class Helpers
    {
        public const float TABLECELL_BORDER_STROKE_LENGTH = 1.5f;
        public static readonly float OnePixelInMillimeters = (float)Convert.PixelsToMillimeters(1);

        /// <summary>
        /// Scales millimetres down by five, so for example 2.5 mm gives 0.5.
        /// </summary>
        public static float MillimetersToThickness(double millimeters) => (float)millimeters / 5;

        public static IPath DrawLines(this IPath path, List<PointF> points, Unit unit = Unit.Millimetre)
        {
            // Consumes the list: each point is removed from the caller's list as it is drawn,
            // leaving the list empty afterwards.
            while (points.Any())
            {
                var point = points.First();
                points.Remove(point);
                path = path.LineTo(point.X, point.Y, unit);
            }
            return path;
        }
    }
}
