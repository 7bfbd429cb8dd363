namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    /// <summary>
    /// A subset of StringBased with the same values, so the cast keeps its meaning.
    /// </summary>
    public enum TextBasedComparisonOperation
    {
        None = 0,
        Equal = 1,
        NotEqual = 2,
        Contains = 3,
        NotContains = 4,
        IsContained = 5,
        IsNotContained = 6,
        Iso13399 = 13399,
        NullValue = 1024,
        AnyValue = 1025
    }
}
