namespace Welletec.Polynom.Web.Api.Data.ValueData;

/// <summary>
/// How a double property value is given: one number, a range, a number with tolerances, or a
/// number within a range (the values of the application server's double property mode).
/// </summary>
public enum DoubleValueMode : byte
{
    Simple = 0,

    Range = 1,

    Tolerance = 2,

    NumberInRange = 3
}
