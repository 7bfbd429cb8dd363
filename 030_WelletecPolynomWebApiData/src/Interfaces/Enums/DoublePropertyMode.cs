/*
 * Modes for a double property: plain value, range, tolerance, number in range.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum DoublePropertyMode : byte
    {
        Simple = 0,

        Range = 1,

        Tolerance = 2,

        NumberInRange = 3
    }
}
