namespace Welletec.Polynom.Api
{
    /// <summary>
    /// How to comapre specific values
    /// </summary>
    public enum IntersectionType : byte
    {
        /// <summary>
        /// Enough to compare only one item to get positive result of comparing
        /// </summary>
        Or,
        /// <summary>
        /// Every item should compared to get positive result
        /// </summary>
        And
    }
}
