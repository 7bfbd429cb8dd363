namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Compare operations for optic color property
    /// </summary>
    public enum OpticCompareOperation
    {
        /// <summary>
        /// Only equality tests plus the shared NullValue and AnyValue codes at 256 and 257.
        /// </summary>
        None = 0,
        Equal = 1,
        NotEqual = 2,
        NullValue = 256,
        AnyValue = 257
    }
}
