namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Compare options for numeric based property
    /// </summary>
    [Flags]
    public enum NumericBasedCompareOptions
    {
        /// <summary>
        /// Flags enum; Nearest uses bit 1 so later options must use further powers of two.
        /// </summary>
        None = 0,
        Nearest = 1
    }
}
