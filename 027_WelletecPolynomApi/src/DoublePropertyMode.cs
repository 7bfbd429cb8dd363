namespace Welletec.Polynom.Api
{
    /// <summary>How a double property value is given. Stored as a byte.</summary>
    public enum DoublePropertyMode : byte
    {
        Simple = 0,
        SingleValue = Simple,
        Range = 1,
        Tolerance = 2,
        NumberInRange = 3,
        Step = 4
    }
}
