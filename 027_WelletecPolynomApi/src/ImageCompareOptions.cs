namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Compare options for image property
    /// </summary>
    [Flags]
    public enum ImageCompareOptions
    {
        /// <summary>
        /// Only None is defined, so image comparisons take no options yet.
        /// </summary>
        None = 0
    }
}
