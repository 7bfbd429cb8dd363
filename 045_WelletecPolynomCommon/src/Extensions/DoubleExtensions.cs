/*
 * Compares doubles within 1e-15 of the larger magnitude, so zero matches only zero.
 */
using System;

namespace Welletec.Polynom.Common.Extensions;

public static class DoubleExtensions
{
    public static bool AreAboutEqual(this double x, double y)
    {
        var tolerance = Math.Max(Math.Abs(x), Math.Abs(y)) * 1E-15;
        return Math.Abs(x - y) <= tolerance;
    }
}
