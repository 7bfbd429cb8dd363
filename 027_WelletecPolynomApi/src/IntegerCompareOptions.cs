namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Integer compare options
    /// </summary>
    [Flags]
    public enum IntegerCompareOptions
    {
        /// <summary>
        /// Flags enum: Nearest can be combined with later options by bitwise OR.
        /// </summary>
        None = 0,
        Nearest = 1
    }
}
